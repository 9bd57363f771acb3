using UnityEngine;

public static class MathHelper {
    // Modulo works differently for negative numbers. We add an extra statement to get
    // the result we are expecting.
    public static int Modulo(this int x, int m) {
		var rem = x % m;
        // Keeps the result in [0, m) for m > 0; for example, Modulo(-1, 5) is 4, not -1.
        return rem < 0 ? rem + m : rem;
    }
}
