/*
 * Quadratic easing in double precision: each function maps elapsed time t within duration d to a
 * value that starts at b and changes by c.
 */
using UnityEngine;

public static class GoEaseQuadraticDouble
{
    public static double EaseIn(double t, double b, double c, double d)
    {
        var _c = c;
        var _t = t / d;
        t = _t;
        return _c * _t * t + b;
    }

    public static double EaseOut(double t, double b, double c, double d)
    {
        var _c = -c;
        var _t = t / d;
        t = _t;
        // Example: at t = d/2 the result is b + 0.75c.
        return _c * _t * (t - 2) + b;
    }

    public static double EaseInOut(double t, double b, double c, double d)
    {
        if ((t /= d/2) < 1) return c/2*t*t + b;

        var _c = -c/2;
        var _t = t - 1;
        t = _t;
        return _c*(_t*(t - 2) - 1) + b;
    }
}
