/// <summary>
/// Grail variant that reuses the capture-object behaviour unchanged.
/// </summary>
public class PG_CaptureGrail : PG_CaptureObject {}
