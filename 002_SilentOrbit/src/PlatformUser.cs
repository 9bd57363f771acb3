/// <summary>
/// Platform-neutral user that wraps an opaque user object. The base reports id 0 and an empty name
/// and UID. Two users are equal when their Id values match, so subclasses define identity by
/// overriding Id.
/// </summary>
public class PlatformUser
{
	protected const string EMPTY = "";

	public object user;

	public PlatformUser()
	{
	}

	public PlatformUser(object aUser)
	{
		user = aUser;
	}

	public virtual ulong Id
	{
		get
		{
			return 0uL;
		}
	}

	public virtual string UserName
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual string UID
	{
		get
		{
			return string.Empty;
		}
	}

	public override bool Equals(object obj)
	{
		return obj is PlatformUser && (obj as PlatformUser).Id == Id;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
