/*
 * Adds defaults and a readable dump to the generated options class. Default turns camera shake and
 * vsync on, sets both volumes to full (1), and sets both resolution values to -1.
 */
namespace KnightSquadData {

  public partial class OptionsData {
    #region Data

    public void Default() {
      CameraShake = true;
      ResolutionWidth = -1;
      ResolutionHeight = -1;
      SoundVolume = 1f;
      MusicVolume = 1f;
      VSync = true;
    }

    public override string ToString() {
      return string.Format("[OPTIONS DATA (CameraShake = {0}, ResolutionWidth = {1}, ResolutionHeight = {2}, SoundVolume = {3}, MusicVolume = {4}, VSync = {5})]", CameraShake, ResolutionWidth,
        ResolutionHeight, SoundVolume, MusicVolume, VSync);
    }

    #endregion
  }


  

}
