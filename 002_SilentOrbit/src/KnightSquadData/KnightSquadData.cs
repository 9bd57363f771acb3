/*
 * Reads and writes two protocol-buffer messages. One is a high-score table made of per-map
 * entries, each holding named float scores; the other is a game-progress record with a first-start
 * flag, unlocked ids and finished challenge names. Every message class offers three read modes
 * that share one field-dispatch loop: read to the end of the stream, read a varint length prefix
 * and stop there, or stop after a byte count the caller gives. Nested messages are written into a
 * pooled MemoryStream taken from ProtocolParser.Stack so their size can precede them, and are read
 * back through the child's DeserializeLengthDelimited. Read methods fill and return the instance
 * passed in, appending to its lists.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace KnightSquadData
{
	/// <summary>
	/// Top-level score table. Its only field, number 1, is a repeated embedded ChallengeScore, so
	/// each entry on the wire is a separate length-prefixed record.
	/// </summary>
	[global::System.Serializable]
	public class ChallengeHighScores
	{
		public ChallengeHighScores(){}
		
		/// <summary>
		/// Replaces Scores with a fresh empty list, discarding any entries already held; the
		/// default constructor leaves Scores null.
		/// </summary>
		public void Init()
		{
			Scores = new List<ChallengeHighScores.ChallengeScore>();
		}
	
		public static ChallengeHighScores Deserialize(Stream stream)
		{
			ChallengeHighScores instance = new ChallengeHighScores();
			return Deserialize(stream, instance);
		}

		public static ChallengeHighScores DeserializeLengthDelimited(Stream stream)
		{
			ChallengeHighScores instance = new ChallengeHighScores();
			return DeserializeLengthDelimited(stream, instance);
		}

		public static ChallengeHighScores DeserializeLength(Stream stream, int length)
		{
			ChallengeHighScores instance = new ChallengeHighScores();
			return DeserializeLength(stream, length, instance);
		}

		/// <summary>
		/// Wraps the byte array in a MemoryStream and reads it to the end, so the buffer must hold
		/// exactly one message with no length prefix.
		/// </summary>
		public static ChallengeHighScores Deserialize(byte[] buffer)
		{
			ChallengeHighScores instance = new ChallengeHighScores();
			using(MemoryStream ms = new MemoryStream(buffer))
				return Deserialize(ms, instance);
		}

		public static ChallengeHighScores Deserialize(byte[] buffer, ChallengeHighScores instance)
		{
			using(MemoryStream ms = new MemoryStream(buffer))
				return Deserialize(ms, instance);
		}

		/// <summary>
		/// Reads fields until ReadByte reports end of stream, so the whole remaining stream is
		/// treated as one message. Scores entries are appended, so passing an instance that already
		/// holds entries merges with them rather than replacing them.
		/// </summary>
		public static ChallengeHighScores Deserialize(Stream stream, ChallengeHighScores instance)
		{
			// A null list is created up front so the Add calls below never see null; an existing
			// list is kept and extended.
			if(instance.Scores == null)
				instance.Scores = new List<ChallengeHighScores.ChallengeScore>();
			while(true)
			{
				int keyByte = stream.ReadByte();
				// Running out of bytes here is the normal end of an unbounded message, not an
				// error.
				if(keyByte == -1)
					break;
				
				switch(keyByte)
				{
					// Key byte 10 is (field 1 << 3) | wire type 2: field number 1 carrying
					// length-delimited data, here one embedded ChallengeScore with its own size
					// prefix.
					case 10:
					{
						instance.Scores.Add(ChallengeHighScores.ChallengeScore.DeserializeLengthDelimited(stream));

						continue;
					}
					default:
					{
						// Any other byte is the first byte of a varint key. ReadKey finishes
						// decoding it so that unknown fields can be skipped by their wire type and
						// the rest of the message still loads.
						Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
						switch(key.Field)
						{
							// Field number 0 is never valid in protocol buffers, so it signals
							// misaligned or corrupt input rather than an unknown field.
							case 0:
								throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
							
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
						continue;
					}
				}				
			}
			return instance;
		}
	
		/// <summary>
		/// Reads a varint byte count first, then consumes fields only up to that many bytes past
		/// the current Position; this is how an embedded message is bounded inside its parent. The
		/// stream must support Position.
		/// </summary>
		public static ChallengeHighScores DeserializeLengthDelimited(Stream stream, ChallengeHighScores instance)
		{
			if(instance.Scores == null)
				instance.Scores = new List<ChallengeHighScores.ChallengeScore>();
			// limit is a long so that adding the absolute Position to a count of up to
			// uint.MaxValue cannot overflow. For a prefix of 12 read when Position is 40, reading
			// stops at 52.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while(stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				// Inside a bounded message, end of stream before the limit means the data was cut
				// short, so it throws instead of returning a partial instance.
				if(keyByte == -1)
					throw new System.IO.EndOfStreamException();
				
				switch(keyByte)
				{
					case 10:
					{
						instance.Scores.Add(ChallengeHighScores.ChallengeScore.DeserializeLengthDelimited(stream));

						continue;
					}
					default:
					{
						Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
						switch(key.Field)
						{
							case 0:
								throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
							
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
						continue;
					}
				}				
			}
			// A nested read or a skipped field can run past the limit, leaving Position greater
			// than it; that overrun is rejected here rather than silently consuming the next
			// message's bytes.
			if(stream.Position != limit)
				throw new ProtocolBufferException("Read past max limit");
			return instance;
		}
	
		/// <summary>
		/// Same bounded read as DeserializeLengthDelimited, but the caller supplies the length, so
		/// no prefix is read from the stream.
		/// </summary>
		public static ChallengeHighScores DeserializeLength(Stream stream, int length, ChallengeHighScores instance)
		{
			if(instance.Scores == null)
				instance.Scores = new List<ChallengeHighScores.ChallengeScore>();
			long limit = stream.Position + length;
			while(stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if(keyByte == -1)
					throw new System.IO.EndOfStreamException();
				
				switch(keyByte)
				{
					case 10:
					{
						instance.Scores.Add(ChallengeHighScores.ChallengeScore.DeserializeLengthDelimited(stream));

						continue;
					}
					default:
					{
						Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
						switch(key.Field)
						{
							case 0:
								throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
							
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
						continue;
					}
				}				
			}
			if(stream.Position != limit)
				throw new ProtocolBufferException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Writes each Scores entry as key 10, the varint size of the entry and the entry's bytes;
		/// a null Scores list writes nothing, giving an empty message.
		/// </summary>
		public static void Serialize(Stream stream, ChallengeHighScores instance)
		{
			// The size of each embedded entry must be known before its bytes, so the entry is
			// first serialized into a pooled scratch MemoryStream. Nested Serialize calls pop
			// their own buffer, so this one is not overwritten while in use.
			var msSubField = ProtocolParser.Stack.Pop();
			if(instance.Scores != null)
			{
				foreach(ChallengeHighScores.ChallengeScore element in instance.Scores)
				{
					stream.WriteByte(10);
					// Truncating to zero reuses the same buffer for every element, so each length
					// covers only the current entry.
					msSubField.SetLength(0);
					ChallengeHighScores.ChallengeScore.Serialize(msSubField, element);
					uint msLen = (uint)msSubField.Length;
					ProtocolParser.WriteUInt32(stream, msLen);
					// GetBuffer returns the whole backing array, which can be longer than the
					// written data, so only msLen bytes are copied.
					stream.Write(msSubField.GetBuffer(), 0, (int)msLen);
				}
			}
			// Returning the buffer to the pool lets later Serialize calls reuse it.
			ProtocolParser.Stack.Push(msSubField);
		}
		
		/// <summary>
		/// Produces the message without a length prefix, matching what Deserialize(byte[]) expects.
		/// </summary>
		public static byte[] SerializeToBytes(ChallengeHighScores instance)
		{
			using(MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
		
		/// <summary>
		/// Serializes to an array first because the varint size prefix has to be written before the
		/// body; the output is the form DeserializeLengthDelimited reads.
		/// </summary>
		public static void SerializeLengthDelimited(Stream stream, ChallengeHighScores instance)
		{
			byte[] protoBytes = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)protoBytes.Length);
			stream.Write(protoBytes, 0, protoBytes.Length);
		}
	
		/// <summary>
		/// Stays null until Init, a read method or the caller sets it; Serialize treats null as no
		/// entries.
		/// </summary>
		public List<KnightSquadData.ChallengeHighScores.ChallengeScore> Scores { get; set; }
		
		/// <summary>
		/// One per-map entry: field 1 is the map name as a string, and field 2 is a repeated
		/// embedded ChallengeScoreData, each a named float score.
		/// </summary>
		[global::System.Serializable]
		public class ChallengeScore
		{
			public ChallengeScore(){}
			
			/// <summary>
			/// Sets Data to an empty list so the lookup and SetData helpers work right away. The
			/// parameterless constructor leaves Data null, and those helpers require it to be
			/// non-null.
			/// </summary>
			public ChallengeScore(string aMapName)
			{
				Map = aMapName;
				Data = new List<KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData>();				
			}
			
			/// <summary>
			/// Linear search that returns the first entry whose DataName equals the argument by
			/// string equality. It returns null when nothing matches, including for an empty list.
			/// </summary>
			public KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData GetDataForDataName(string aDataName)
			{
				for(int i = 0; i < Data.Count; i++)
				{
					if(Data[i].DataName == aDataName)
						return Data[i];
				}
				return null;
			}
			
			public bool HasDataForDataName(string aDataName)
			{
				return GetDataForDataName(aDataName) != null;
			}
			
			/// <summary>
			/// Updates the score of the first entry with a matching name, or appends a new entry
			/// when none exists, so repeated calls with one name never add duplicates. For example,
			/// SetData("a", 3) then SetData("a", 2) leaves one entry with Score 2.
			/// </summary>
			public void SetData(string aDataName, float aScore)
			{
				var data = GetDataForDataName(aDataName);
				if(data == null)
				{
					data = new ChallengeScoreData();
					data.DataName = aDataName;
					Data.Add(data);
				}
				data.Score = aScore;
			}
		
			public static ChallengeHighScores.ChallengeScore Deserialize(Stream stream)
			{
				ChallengeHighScores.ChallengeScore instance = new ChallengeHighScores.ChallengeScore();
				return Deserialize(stream, instance);
			}

			public static ChallengeHighScores.ChallengeScore DeserializeLengthDelimited(Stream stream)
			{
				ChallengeHighScores.ChallengeScore instance = new ChallengeHighScores.ChallengeScore();
				return DeserializeLengthDelimited(stream, instance);
			}

			public static ChallengeHighScores.ChallengeScore DeserializeLength(Stream stream, int length)
			{
				ChallengeHighScores.ChallengeScore instance = new ChallengeHighScores.ChallengeScore();
				return DeserializeLength(stream, length, instance);
			}

			public static ChallengeHighScores.ChallengeScore Deserialize(byte[] buffer)
			{
				ChallengeHighScores.ChallengeScore instance = new ChallengeHighScores.ChallengeScore();
				using(MemoryStream ms = new MemoryStream(buffer))
					return Deserialize(ms, instance);
			}

			public static ChallengeHighScores.ChallengeScore Deserialize(byte[] buffer, ChallengeHighScores.ChallengeScore instance)
			{
				using(MemoryStream ms = new MemoryStream(buffer))
					return Deserialize(ms, instance);
			}

			/// <summary>
			/// Field 1 sets Map, overwriting any earlier value so the last occurrence wins, while
			/// field 2 entries are appended to Data. A message without field 1 leaves Map as it
			/// was, possibly null, because no required-field check is made on read.
			/// </summary>
			public static ChallengeHighScores.ChallengeScore Deserialize(Stream stream, ChallengeHighScores.ChallengeScore instance)
			{
				if(instance.Data == null)
					instance.Data = new List<KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData>();
				while(true)
				{
					int keyByte = stream.ReadByte();
					if(keyByte == -1)
						break;
					
					switch(keyByte)
					{
						case 10:
						{
							instance.Map = ProtocolParser.ReadString(stream);

							continue;
						}
						case 18:
						{
							// Key 18 is field 2 with wire type 2, so each ChallengeScoreData
							// arrives behind its own length prefix and is read with the bounded
							// reader.
							instance.Data.Add(KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData.DeserializeLengthDelimited(stream));

							continue;
						}
						default:
						{
							Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
							switch(key.Field)
							{
								case 0:
									throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
								
								default:
									ProtocolParser.SkipKey(stream, key);
									break;
							}
							continue;
						}
					}					
				}
				return instance;
			}
		
			public static ChallengeHighScores.ChallengeScore DeserializeLengthDelimited(Stream stream, ChallengeHighScores.ChallengeScore instance)
			{
				if(instance.Data == null)
					instance.Data = new List<KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData>();
				long limit = ProtocolParser.ReadUInt32(stream);
				limit += stream.Position;
				while(stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if(keyByte == -1)
						throw new System.IO.EndOfStreamException();
					
					switch(keyByte)
					{
						case 10:
						{
							instance.Map = ProtocolParser.ReadString(stream);

							continue;
						}
						case 18:
						{
							instance.Data.Add(KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData.DeserializeLengthDelimited(stream));

							continue;
						}
						default:
						{
							Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
							switch(key.Field)
							{
								case 0:
									throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
								
								default:
									ProtocolParser.SkipKey(stream, key);
									break;
							}
							continue;
						}
					}					
				}
				if(stream.Position != limit)
					throw new ProtocolBufferException("Read past max limit");
				return instance;
			}
		
			public static ChallengeHighScores.ChallengeScore DeserializeLength(Stream stream, int length, ChallengeHighScores.ChallengeScore instance)
			{
				if(instance.Data == null)
					instance.Data = new List<KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData>();
				long limit = stream.Position + length;
				while(stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if(keyByte == -1)
						throw new System.IO.EndOfStreamException();
					
					switch(keyByte)
					{
						case 10:
						{
							instance.Map = ProtocolParser.ReadString(stream);

							continue;
						}
						case 18:
						{
							instance.Data.Add(KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData.DeserializeLengthDelimited(stream));

							continue;
						}
						default:
						{
							Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
							switch(key.Field)
							{
								case 0:
									throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
								
								default:
									ProtocolParser.SkipKey(stream, key);
									break;
							}
							continue;
						}
					}					
				}
				if(stream.Position != limit)
					throw new ProtocolBufferException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Map is field 1 and must be set. Data entries follow as key 18 records, each sized in
			/// the pooled scratch buffer before being copied out.
			/// </summary>
			public static void Serialize(Stream stream, ChallengeHighScores.ChallengeScore instance)
			{
				var msSubField = ProtocolParser.Stack.Pop();
				// Throwing stops the write before any byte of this entry is produced, though an
				// enclosing ChallengeHighScores.Serialize will already have written key 10 to its
				// own stream.
				if(instance.Map == null)
					throw new global::System.ArgumentNullException("Map", "Required by proto specification.");
				stream.WriteByte(10);
				// Strings are written as UTF-8 bytes behind a varint prefix that counts bytes, not
				// characters: a four-character name with one two-byte character gets prefix 5.
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Map));
				if(instance.Data != null)
				{
					foreach(KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData element in instance.Data)
					{
						stream.WriteByte(18);
						msSubField.SetLength(0);
						KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData.Serialize(msSubField, element);
						uint msLen = (uint)msSubField.Length;
						ProtocolParser.WriteUInt32(stream, msLen);
						stream.Write(msSubField.GetBuffer(), 0, (int)msLen);
					}
				}
				ProtocolParser.Stack.Push(msSubField);
			}
			
			public static byte[] SerializeToBytes(ChallengeHighScores.ChallengeScore instance)
			{
				using(MemoryStream ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}
			
			public static void SerializeLengthDelimited(Stream stream, ChallengeHighScores.ChallengeScore instance)
			{
				byte[] protoBytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)protoBytes.Length);
				stream.Write(protoBytes, 0, protoBytes.Length);
			}

			public string Map { get; set; }
			/// <summary>
			/// Serialize skips a null Data list, but GetDataForDataName and SetData need it
			/// non-null.
			/// </summary>
			public List<KnightSquadData.ChallengeHighScores.ChallengeScore.ChallengeScoreData> Data { get; set; }
		
			/// <summary>
			/// A named score: field 1 is the name string, and field 2 is a 32-bit float sent with
			/// the fixed 4-byte wire type.
			/// </summary>
			[global::System.Serializable]
			public class ChallengeScoreData
			{
				public ChallengeScoreData(){}
			
				public static ChallengeHighScores.ChallengeScore.ChallengeScoreData Deserialize(Stream stream)
				{
					ChallengeHighScores.ChallengeScore.ChallengeScoreData instance = new ChallengeHighScores.ChallengeScore.ChallengeScoreData();
					return Deserialize(stream, instance);
				}

				public static ChallengeHighScores.ChallengeScore.ChallengeScoreData DeserializeLengthDelimited(Stream stream)
				{
					ChallengeHighScores.ChallengeScore.ChallengeScoreData instance = new ChallengeHighScores.ChallengeScore.ChallengeScoreData();
					return DeserializeLengthDelimited(stream, instance);
				}

				public static ChallengeHighScores.ChallengeScore.ChallengeScoreData DeserializeLength(Stream stream, int length)
				{
					ChallengeHighScores.ChallengeScore.ChallengeScoreData instance = new ChallengeHighScores.ChallengeScore.ChallengeScoreData();
					return DeserializeLength(stream, length, instance);
				}

				public static ChallengeHighScores.ChallengeScore.ChallengeScoreData Deserialize(byte[] buffer)
				{
					ChallengeHighScores.ChallengeScore.ChallengeScoreData instance = new ChallengeHighScores.ChallengeScore.ChallengeScoreData();
					using(MemoryStream ms = new MemoryStream(buffer))
						return Deserialize(ms, instance);
				}

				public static ChallengeHighScores.ChallengeScore.ChallengeScoreData Deserialize(byte[] buffer, ChallengeHighScores.ChallengeScore.ChallengeScoreData instance)
				{
					using(MemoryStream ms = new MemoryStream(buffer))
						return Deserialize(ms, instance);
				}

				public static ChallengeHighScores.ChallengeScore.ChallengeScoreData Deserialize(Stream stream, ChallengeHighScores.ChallengeScore.ChallengeScoreData instance)
				{
					// A BinaryReader over the same stream reads the 4-byte float. Its ReadSingle
					// decodes little-endian, which is the byte order protocol buffers use for
					// fixed32 fields.
					var reader_Score = new System.IO.BinaryReader(stream);
					while(true)
					{
						int keyByte = stream.ReadByte();
						if(keyByte == -1)
							break;
						
						switch(keyByte)
						{
							case 10:
							{
								instance.DataName = ProtocolParser.ReadString(stream);

								continue;
							}
							// Key 21 is (2 << 3) | 5, field 2 with wire type 5, so exactly four
							// raw bytes follow rather than a varint. If the field is absent, Score
							// keeps its previous value, which is 0 for a new instance.
							case 21:
							{
								instance.Score = reader_Score.ReadSingle();

								continue;
							}
							default:
							{
								Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
								switch(key.Field)
								{
									case 0:
										throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
									
									default:
										ProtocolParser.SkipKey(stream, key);
										break;
								}
								continue;
							}
						}						
					}
					return instance;
				}
			
				public static ChallengeHighScores.ChallengeScore.ChallengeScoreData DeserializeLengthDelimited(Stream stream, ChallengeHighScores.ChallengeScore.ChallengeScoreData instance)
				{
					var reader_Score = new System.IO.BinaryReader(stream);
					long limit = ProtocolParser.ReadUInt32(stream);
					limit += stream.Position;
					while(stream.Position < limit)
					{
						int keyByte = stream.ReadByte();
						if(keyByte == -1)
							throw new System.IO.EndOfStreamException();
						
						switch(keyByte)
						{
							case 10:
							{
								instance.DataName = ProtocolParser.ReadString(stream);

								continue;
							}
							case 21:
							{
								instance.Score = reader_Score.ReadSingle();

								continue;
							}
							default:
							{
								Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
								switch(key.Field)
								{
									case 0:
										throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
									
									default:
										ProtocolParser.SkipKey(stream, key);
										break;
								}
								continue;
							}
						}						
					}
					if(stream.Position != limit)
						throw new ProtocolBufferException("Read past max limit");
					return instance;
				}
			
				public static ChallengeHighScores.ChallengeScore.ChallengeScoreData DeserializeLength(Stream stream, int length, ChallengeHighScores.ChallengeScore.ChallengeScoreData instance)
				{
					var reader_Score = new System.IO.BinaryReader(stream);
					long limit = stream.Position + length;
					while(stream.Position < limit)
					{
						int keyByte = stream.ReadByte();
						if(keyByte == -1)
							throw new System.IO.EndOfStreamException();
						
						switch(keyByte)
						{
							case 10:
							{
								instance.DataName = ProtocolParser.ReadString(stream);

								continue;
							}
							case 21:
							{
								instance.Score = reader_Score.ReadSingle();

								continue;
							}
							default:
							{
								Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
								switch(key.Field)
								{
									case 0:
										throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
									
									default:
										ProtocolParser.SkipKey(stream, key);
										break;
								}
								continue;
							}
						}						
					}
					if(stream.Position != limit)
						throw new ProtocolBufferException("Read past max limit");
					return instance;
				}

				/// <summary>
				/// Always writes both fields, so a Score of 0 still takes five bytes on the wire;
				/// DataName must be non-null.
				/// </summary>
				public static void Serialize(Stream stream, ChallengeHighScores.ChallengeScore.ChallengeScoreData instance)
				{
					// BinaryWriter writes the float as four little-endian bytes straight after its
					// key, matching the reader's ReadSingle.
					var writer_Score = new System.IO.BinaryWriter(stream);
					var msSubField = ProtocolParser.Stack.Pop();
					if(instance.DataName == null)
						throw new global::System.ArgumentNullException("DataName", "Required by proto specification.");
					stream.WriteByte(10);
					ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.DataName));
					// Writes the key for field 2 as fixed 32-bit, which is why no length or varint
					// comes before the float bytes.
					stream.WriteByte(21);
					writer_Score.Write(instance.Score);
					ProtocolParser.Stack.Push(msSubField);
				}
				
				public static byte[] SerializeToBytes(ChallengeHighScores.ChallengeScore.ChallengeScoreData instance)
				{
					using(MemoryStream ms = new MemoryStream())
					{
						Serialize(ms, instance);
						return ms.ToArray();
					}
				}
				
				public static void SerializeLengthDelimited(Stream stream, ChallengeHighScores.ChallengeScore.ChallengeScoreData instance)
				{
					byte[] protoBytes = SerializeToBytes(instance);
					ProtocolParser.WriteUInt32(stream, (uint)protoBytes.Length);
					stream.Write(protoBytes, 0, protoBytes.Length);
				}

				public string DataName { get; set; }
				public float Score { get; set; }
			}
		}
	}
	
	/// <summary>
	/// Game-progress record: field 1 is a bool, field 2 a repeated int and field 3 a repeated
	/// string, all written without nested messages.
	/// </summary>
	[global::System.Serializable]
	public class GenericGameData
	{
		public GenericGameData(){}
		
		/// <summary>
		/// Creates the list on first use and adds the id only if it is absent. It returns true only
		/// when the id was newly added, so callers can tell a fresh unlock from a repeat.
		/// </summary>
		public bool AddUnlock(int aUnlockId)
		{
			if(UnlockIds == null)
			{
				UnlockIds = new List<int>();
			}
			if(!UnlockIds.Contains(aUnlockId))
			{
				UnlockIds.Add(aUnlockId);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Records a challenge name once; duplicates are ignored silently and the list is created
		/// lazily.
		/// </summary>
		public void AddCompletedChallenge(string aChallengeName)
		{
			if(FinishedChallenges == null)
			{
				FinishedChallenges = new List<string>();
			}
			if(!FinishedChallenges.Contains(aChallengeName))
			{
				FinishedChallenges.Add(aChallengeName);		
			}
		}
		
		/// <summary>
		/// A null list means nothing has been completed, so it returns false instead of throwing.
		/// </summary>
		public bool ChallengeWasCompleted(string aChallengeName)
		{
			if(FinishedChallenges == null) { return false; }
			return FinishedChallenges.Contains(aChallengeName);
		}
	
		public static GenericGameData Deserialize(Stream stream)
		{
			GenericGameData instance = new GenericGameData();
			return Deserialize(stream, instance);
		}

		public static GenericGameData DeserializeLengthDelimited(Stream stream)
		{
			GenericGameData instance = new GenericGameData();
			return DeserializeLengthDelimited(stream, instance);
		}

		public static GenericGameData DeserializeLength(Stream stream, int length)
		{
			GenericGameData instance = new GenericGameData();
			return DeserializeLength(stream, length, instance);
		}

		public static GenericGameData Deserialize(byte[] buffer)
		{
			GenericGameData instance = new GenericGameData();
			using(MemoryStream ms = new MemoryStream(buffer))
				return Deserialize(ms, instance);
		}

		public static GenericGameData Deserialize(byte[] buffer, GenericGameData instance)
		{
			using(MemoryStream ms = new MemoryStream(buffer))
				return Deserialize(ms, instance);
		}

		/// <summary>
		/// Repeated fields are appended as read with no duplicate check, so a stream that lists an
		/// id twice yields it twice even though AddUnlock would refuse that. FirstStart keeps its
		/// prior value when field 1 is missing.
		/// </summary>
		public static GenericGameData Deserialize(Stream stream, GenericGameData instance)
		{
			if(instance.UnlockIds == null)
				instance.UnlockIds = new List<int>();
			if(instance.FinishedChallenges == null)
				instance.FinishedChallenges = new List<string>();
			while(true)
			{
				int keyByte = stream.ReadByte();
				if(keyByte == -1)
					break;
				
				switch(keyByte)
				{
					// Key 8 is field 1 with wire type 0, a varint holding the bool.
					case 8:
					{
						instance.FirstStart = ProtocolParser.ReadBool(stream);

						continue;
					}
					case 16:
					{
						// Key 16 is field 2 as a varint. Ids travel as 64-bit varints, and casting
						// back to int keeps the low 32 bits, which restores negative values: -1 is
						// written as the 64-bit value 0xFFFFFFFFFFFFFFFF, a ten-byte varint, and
						// reads back as -1.
						instance.UnlockIds.Add((int)ProtocolParser.ReadUInt64(stream));

						continue;
					}
					// Key 26 is field 3 with wire type 2; each finished challenge is its own
					// length-prefixed UTF-8 string.
					case 26:
					{
						instance.FinishedChallenges.Add(ProtocolParser.ReadString(stream));

						continue;
					}
					default:
					{
						Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
						switch(key.Field)
						{
							case 0:
								throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
							
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
						continue;
					}
				}				
			}
			return instance;
		}
	
		/// <summary>
		/// Both lists are created before the limit is read, so even a zero-length message returns
		/// empty lists rather than null.
		/// </summary>
		public static GenericGameData DeserializeLengthDelimited(Stream stream, GenericGameData instance)
		{
			if(instance.UnlockIds == null)
				instance.UnlockIds = new List<int>();
			if(instance.FinishedChallenges == null)
				instance.FinishedChallenges = new List<string>();
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while(stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if(keyByte == -1)
					throw new System.IO.EndOfStreamException();
				
				switch(keyByte)
				{
					case 8:
					{
						instance.FirstStart = ProtocolParser.ReadBool(stream);

						continue;
					}
					case 16:
					{
						instance.UnlockIds.Add((int)ProtocolParser.ReadUInt64(stream));

						continue;
					}
					case 26:
					{
						instance.FinishedChallenges.Add(ProtocolParser.ReadString(stream));

						continue;
					}
					default:
					{
						Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
						switch(key.Field)
						{
							case 0:
								throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
							
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
						continue;
					}
				}				
			}
			if(stream.Position != limit)
				throw new ProtocolBufferException("Read past max limit");
			return instance;
		}
	
		public static GenericGameData DeserializeLength(Stream stream, int length, GenericGameData instance)
		{
			if(instance.UnlockIds == null)
				instance.UnlockIds = new List<int>();
			if(instance.FinishedChallenges == null)
				instance.FinishedChallenges = new List<string>();
			long limit = stream.Position + length;
			while(stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if(keyByte == -1)
					throw new System.IO.EndOfStreamException();
				
				switch(keyByte)
				{
					case 8:
					{
						instance.FirstStart = ProtocolParser.ReadBool(stream);

						continue;
					}
					case 16:
					{
						instance.UnlockIds.Add((int)ProtocolParser.ReadUInt64(stream));

						continue;
					}
					case 26:
					{
						instance.FinishedChallenges.Add(ProtocolParser.ReadString(stream));

						continue;
					}
					default:
					{
						Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
						switch(key.Field)
						{
							case 0:
								throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
							
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
						continue;
					}
				}				
			}
			if(stream.Position != limit)
				throw new ProtocolBufferException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Fields go out in number order: FirstStart always, then each id, then each challenge
		/// name. Null lists contribute nothing, so they read back as empty lists.
		/// </summary>
		public static void Serialize(Stream stream, GenericGameData instance)
		{
			var msSubField = ProtocolParser.Stack.Pop();
			stream.WriteByte(8);
			ProtocolParser.WriteBool(stream, instance.FirstStart);
			if(instance.UnlockIds != null)
			{
				foreach(int element in instance.UnlockIds)
				{
					stream.WriteByte(16);
					// Casting through ulong sign-extends negative ints, so each costs ten varint
					// bytes, while non-negative ids up to 127 take one byte.
					ProtocolParser.WriteUInt64(stream, (ulong)element);
				}
			}
			if(instance.FinishedChallenges != null)
			{
				foreach(string element in instance.FinishedChallenges)
				{
					stream.WriteByte(26);
					ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(element));
				}
			}
			ProtocolParser.Stack.Push(msSubField);
		}
		
		public static byte[] SerializeToBytes(GenericGameData instance)
		{
			using(MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
		
		/// <summary>
		/// Same prefix-then-body layout as the other SerializeLengthDelimited methods, for
		/// embedding this record in a larger stream.
		/// </summary>
		public static void SerializeLengthDelimited(Stream stream, GenericGameData instance)
		{
			byte[] protoBytes = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)protoBytes.Length);
			stream.Write(protoBytes, 0, protoBytes.Length);
		}
		/// <summary>
		/// Written unconditionally by Serialize, so false round-trips as an explicit false rather
		/// than an absent field.
		/// </summary>
		public bool FirstStart { get; set; }
		public List<int> UnlockIds { get; set; }
		public List<string> FinishedChallenges { get; set; }
	}
}
