/*
 * Splits a text into lines, translating it first if translate is set, and shows them from the
 * first line.
 */
using UnityEngine;

public partial class MUI_multipage_text
{
	private void SetTextInternal(string t)
	{
		if (translate) t = Trl.Get(t);
		lines = t.Split('\n');
		lineToShow = 0;
		ShowLines();
	}

	private static bool IsEmpty(string line)
	{
		return line.Trim().Length == 0;
	}
}
