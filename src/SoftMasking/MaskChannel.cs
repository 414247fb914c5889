/*
 * Color weights that choose which mask channel is read: each sets one channel to 1, except gray,
 * which weights red, green and blue by one third each.
 */
using UnityEngine;

namespace SoftMasking {
    public static class MaskChannel {
        public static Color alpha = new Color(0, 0, 0, 1);
        public static Color red = new Color(1, 0, 0, 0);
        public static Color green = new Color(0, 1, 0, 0);
        public static Color blue = new Color(0, 0, 1, 0);
        public static Color gray = new Color(1, 1, 1, 0) / 3;
    }
}
