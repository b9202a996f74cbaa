/*
 * Tooltip data: a translation key plus an optional shortcut whose key name is appended.
 */
using System;
using UnityEngine;

[Serializable]
public class TooltipText : MonoBehaviour
{
    public string text;
    public KbdShortcut kbdShortcut;
    public new void Main()
    {
    }
}
