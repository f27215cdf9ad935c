// Stand-in for CrossPlatformInput (Unity's standard-assets input for touch and tilt): the host
// holds each axis's value and the scripts read it.
using System.Collections.Generic;

public static class CrossPlatformInput
{
    private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    // 0 for an axis the host never set.
    public static float GetAxis(string name)
    {
        float value;
        return axes.TryGetValue(name, out value) ? value : 0f;
    }

    public static void SetAxis(string name, float value)
    {
        axes[name] = value;
    }

    internal static void Reset()
    {
        axes.Clear();
    }
}
