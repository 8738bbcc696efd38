/*
 * Unity PropertyAttribute that only stores one read-only text string set by its constructor.
 */
using UnityEngine;

// Simple Tooltip Attribute
public class TooltipAttribute : PropertyAttribute
{

    public readonly string text;

    public TooltipAttribute(string text)
    {
        this.text = text;
    }

}
