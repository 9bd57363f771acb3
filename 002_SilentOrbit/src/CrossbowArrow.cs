/// <summary>
/// Arrow that plays the crossbow shot sound when its network entity attaches.
/// </summary>
public class CrossbowArrow : Arrow {
    public override void Attached() {
        base.Attached();
        AudioController.Play(ESound.CrossbowShot.ToString(), transform);
    }
}
