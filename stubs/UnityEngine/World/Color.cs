// Stand-in for UnityEngine's Color (Unity does not run here): RGBA floats with Unity's constants and approximate ==.
using System;
using System.Globalization;

namespace UnityEngine {
    /// <summary>
    /// RGBA floats with only part of Unity's Color: no three-argument constructor, arithmetic
    /// operators, Lerp, or clear, grey and magenta constants.
    /// </summary>
    public struct Color : IEquatable<Color> {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
        public static Color cyan => new Color(0, 1, 1, 1);

        static float Sq(float f) => f * f;
        public static bool operator ==(Color x, Color y) => Sq(x.r - y.r) + Sq(x.g - y.g) + Sq(x.b - y.b) + Sq(x.a - y.a) < 9.99999944E-11f;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }
}
