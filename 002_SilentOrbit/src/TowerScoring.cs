/// <summary>
/// Scoring for tower mode that adds nothing to the base behavior.
/// </summary>
public class TowerScoring : AbstractScoring
{
	protected override void Start ()
	{
		base.Start();
	}

	public override void Reset ()
	{
		base.Reset();
	}

    public override void Die ()
    {
        base.Die();
    }
}
