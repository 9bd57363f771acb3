/*
 * Holds a Vector3's three floats in a class that .NET serialization can store. ISerializable
 * writes them under keys x, y and z, and ToVector converts them back to a Vector3.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class SerializedVector3 : ISerializable {
	public float x;
	public float y;
	public float z;

	public SerializedVector3 () {
		x = 0.0f;
		y = 0.0f;
		z = 0.0f;
	}

	public SerializedVector3 ( Vector3 vector ) {
		x = vector.x;
		y = vector.y;
		z = vector.z;
	}

	/// <summary>
	/// Reads the keys GetObjectData writes; a missing key throws a SerializationException.
	/// </summary>
	public SerializedVector3( SerializationInfo info, StreamingContext context ) {
		x = (float)info.GetValue( "x", typeof( float ) );
		y = (float)info.GetValue( "y", typeof( float ) );
		z = (float)info.GetValue( "z", typeof( float ) );
	}

	public Vector3 ToVector () {
		return new Vector3 (x, y, z );
	}

	public void GetObjectData( SerializationInfo info, StreamingContext context) {
		info.AddValue( "x", x );
		info.AddValue( "y", y );
		info.AddValue( "z", z );
	}
}
