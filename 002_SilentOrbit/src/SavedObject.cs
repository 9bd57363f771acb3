/*
 * Data for one saved map object: position, Euler rotation, sprite id, resource path, and a
 * string-keyed dictionary of extra data. It serializes itself through ISerializable, writing and
 * reading the same five keys. MapLoader turns each instance back into a GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

[Serializable]
public class SavedObject : System.Runtime.Serialization.ISerializable {
	public SerializedVector3 position;
	public SerializedVector3 rotation;
	public int spriteId;
	
	public string ressourcePath;

	public Dictionary<string, object> additionalData;

	public SavedObject () {
		position = new SerializedVector3();
		rotation = new SerializedVector3();
		// -1 means no sprite override; MapLoader checks for this value before changing the sprite.
		spriteId = -1;
	}

	public SavedObject( SerializationInfo info, StreamingContext context ) {
		position = (SerializedVector3)info.GetValue( "position", typeof( SerializedVector3 ) );
		rotation = (SerializedVector3)info.GetValue( "rotation", typeof( SerializedVector3 ) );
		spriteId = (int)info.GetValue( "spriteId", typeof( int ) );
		ressourcePath = (string)info.GetValue( "ressourcePath", typeof( string )  );

		// The dictionary values are stored as plain objects, so each one must itself be
		// serializable by the formatter in use.
		additionalData = (Dictionary<string, object>)info.GetValue( "additionalData", typeof( Dictionary<string, object> ) );
	}

	public void GetObjectData( SerializationInfo info, StreamingContext context) {
		info.AddValue( "position", position );
		info.AddValue( "rotation", rotation );
		info.AddValue( "spriteId", spriteId );
		info.AddValue( "ressourcePath", ressourcePath );

		info.AddValue ( "additionalData", additionalData );
	}
}
