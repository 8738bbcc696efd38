using UnityEngine;

// Ranged Tooltip Attribute
public class RangedTooltipAttribute : PropertyAttribute
{

    public readonly float min;
    public readonly float max;
    public readonly string text;

    // Attribute used to make a tooltip for a float inside a range
    public RangedTooltipAttribute(string text, float min, float max)
    {
        this.text = text;
        // Both bounds are stored as given; min is never checked against max.
        this.min = min;
        this.max = max;
    }

}
