/*
 * Carries lobby match settings (game mode, AI difficulty, map scene, an extra int and an owner ID)
 * as a Bolt protocol token. Read takes fields back in exactly the order Write puts them, so both
 * methods must change together.
 */
using Bolt;
using UdpKit;

public class MapInfosProtocolToken : IProtocolToken
{
	public EGameModes gameMode;
	public EAiDifficulty difficulty;
	public string mapScene;
	public int additionalInfo;
	public string ownerUID;

	public void Read(UdpPacket packet)
	{
		gameMode = (EGameModes)packet.ReadInt();
		difficulty = (EAiDifficulty)packet.ReadInt();
		mapScene = packet.ReadString();
		additionalInfo = packet.ReadInt();
		ownerUID = packet.ReadString();
	}

	public void Write(UdpPacket packet)
	{
		packet.WriteInt((int)gameMode);
		packet.WriteInt((int)difficulty);
		packet.WriteString(mapScene);
		packet.WriteInt(additionalInfo);
		packet.WriteString(ownerUID);
	}
}
