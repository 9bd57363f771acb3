/*
 * Holds one shared instance of each easing curve. Callers and the composite curves reach the
 * curves through these fields, so the BounceEaseIn, InOut and OutIn types evaluate other curves
 * via BOUNCE_EASE_OUT, BACK_EASE_IN and similar. The composites read these fields only when they
 * are called, not in their initializers, so the order of the declarations below does not affect
 * start-up. Each shown curve class has no fields, so one instance can be shared by every caller.
 */
namespace EasyEffects {

  public static class Easings {
    /// <summary>
    /// NONE and LINEAR are plain static fields rather than readonly, so assignments elsewhere can
    /// replace them; every other entry is readonly.
    /// </summary>
    public static NoEasing NONE = new NoEasing();
    public static Linear LINEAR = new Linear();
    /// <summary>
    /// Curves are grouped by family as Out, In, InOut and, for every family except Quad, OutIn.
    /// </summary>
    public static readonly QuadEaseOut QUAD_EASE_OUT = new QuadEaseOut();
    public static readonly QuadEaseIn QUAD_EASE_IN = new QuadEaseIn();
    public static readonly QuadEaseInOut QUAD_EASE_IN_OUT = new QuadEaseInOut();

    public static readonly ExpoEaseOut EXPO_EASE_OUT = new ExpoEaseOut();
    public static readonly ExpoEaseIn EXPO_EASE_IN = new ExpoEaseIn();
    public static readonly ExpoEaseInOut EXPO_EASE_IN_OUT = new ExpoEaseInOut();
    public static readonly ExpoEaseOutIn EXPO_EASE_OUT_IN = new ExpoEaseOutIn();

    public static readonly CircEaseOut CIRC_EASE_OUT = new CircEaseOut();
    public static readonly CircEaseIn CIRC_EASE_IN = new CircEaseIn();
    public static readonly CircEaseInOut CIRC_EASE_IN_OUT = new CircEaseInOut();
    public static readonly CircEaseOutIn CIRC_EASE_OUT_IN =  new CircEaseOutIn();

    public static readonly SineEaseOut SINE_EASE_OUT = new SineEaseOut();
    public static readonly SineEaseIn SINE_EASE_IN = new SineEaseIn();
    public static readonly SineEaseInOut SINE_EASE_IN_OUT = new SineEaseInOut();
    public static readonly SineEaseOutIn SINE_EASE_OUT_IN = new SineEaseOutIn();

    public static readonly CubicEaseOut CUBIC_EASE_OUT = new CubicEaseOut();
    public static readonly CubicEaseIn CUBIC_EASE_IN = new CubicEaseIn();
    public static readonly CubicEaseInOut CUBIC_EASE_IN_OUT = new CubicEaseInOut();
    public static readonly CubicEaseOutIn CUBIC_EASE_OUT_IN = new CubicEaseOutIn();

    public static readonly ElasticEaseOut ELASTIC_EASE_OUT = new ElasticEaseOut();
    public static readonly ElasticEaseIn ELASTIC_EASE_IN = new ElasticEaseIn();
    public static readonly ElasticEaseInOut ELASTIC_EASE_IN_OUT = new ElasticEaseInOut();
    public static readonly ElasticEaseOutIn ELASTIC_EASE_OUT_IN = new ElasticEaseOutIn();

    /// <summary>
    /// BOUNCE_EASE_OUT is the base of the other three bounce curves, which call it directly or
    /// through BOUNCE_EASE_IN.
    /// </summary>
    public static readonly BounceEaseOut BOUNCE_EASE_OUT = new BounceEaseOut();
    public static readonly BounceEaseIn BOUNCE_EASE_IN = new BounceEaseIn();
    public static readonly BounceEaseInOut BOUNCE_EASE_IN_OUT = new BounceEaseInOut();
    public static readonly BounceEaseOutIn BOUNCE_EASE_OUT_IN = new BounceEaseOutIn();

    public static readonly BackEaseOut BACK_EASE_OUT = new BackEaseOut();
    public static readonly BackEaseIn BACK_EASE_IN = new BackEaseIn();
    public static readonly BackEaseInOut BACK_EASE_IN_OUT = new BackEaseInOut();
    public static readonly BackEaseOutIn BACK_EASE_OUT_IN = new BackEaseOutIn();
  }

}
