/// <summary>
/// A PlatformUser subtype that adds no members of its own.
/// </summary>
public class NullPlatformUser : PlatformUser
{}
