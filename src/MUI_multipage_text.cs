/*
 * Pages a long text through a TextMesh, maxLines lines at a time, with Next and Prev buttons.
 * PrepareText hands the text to SetTextInternal. ShowLines renders the page that starts at
 * lineToShow and then moves lineToShow to the first line of the next page. Next and Prev both
 * depend on lineToShow and pageStart.
 */
using System;
using UnityEngine;

[Serializable]
public partial class MUI_multipage_text : MonoBehaviour
{
	public int maxLines;

	public bool activateOnStart;

	public bool resetOnOpen;

	public bool closeOnEnd;

	public bool translate;

	public GameObject buttonClose;

	public GameObject buttonNext;

	public GameObject buttonPrev;

	public TextMesh text;

	private string[] lines;

	private int lineToShow;

	private int pageStart;

	private bool textPosOrgInitialized;

	private Vector3 textPosOrg;

	private TextAnchor anchorOrg;

	private TextAlignment alignmentOrg;

	public MUI_multipage_text()
	{
		maxLines = 12;
	}

	public virtual void Awake()
	{
		if (!text) text = (TextMesh)this.GetComponent(typeof(TextMesh));
	}

	public virtual void Start()
	{
		if (activateOnStart) SetTextInternal(this.text.text);
	}

	public virtual void OnEnable()
	{
		if (resetOnOpen) {
			lineToShow = 0;
			// Reopening rewinds to the first page if text has been set.
			if (lines != null) ShowLines();
		}
	}

	public virtual void PrepareText(string t)
	{
		if (!text) text = (TextMesh)gameObject.GetComponent(typeof(TextMesh));
		SetTextInternal(t);
	}

	public virtual void CloseNow()
	{
		gameObject.SetActive(false);
	}

	private void ShowLines()
	{
		string pageText = string.Empty;
		int end = Mathf.Min(this.lines.Length, this.lineToShow + maxLines);
		bool centered = false;
		bool afterPageBreak = false;
		pageStart = lineToShow;
		int i = lineToShow;
		for (; i < end; i++) {
			// A blank line at the start or end of a page is dropped.
			if ((i == lineToShow || i == end - 1) && IsEmpty(lines[i])) {
				continue;
			}
			if (lines[i] == "<page_break>") {
				// A page break after the page's first line ends the page, and the next page starts
				// after the break line. A break as the first line is used up and joins the next
				// line without a newline.
				if (i > lineToShow) {
					i++;
					break;
				}
				afterPageBreak = true;
			} else {
				int centerPos = lines[i].IndexOf("<center>");
				if (centerPos >= 0) {
					// The tag is removed from the stored line, and the whole page is centred.
					lines[i] = lines[i].Substring(0, centerPos) + lines[i].Substring(centerPos + "<center>".Length);
					centered = true;
				}
				if (i != lineToShow && !afterPageBreak) pageText = pageText + "\n";
				afterPageBreak = false;
				pageText = pageText + lines[i];
			}
		}
		// Example: with 30 lines, maxLines 12 and no breaks, pages start at 0, 12 and 24.
		lineToShow = i;
		this.text.text = pageText;
		// The original layout is captured once, so pages that are not centred can restore it.
		if (!textPosOrgInitialized) {
			textPosOrgInitialized = true;
			textPosOrg = this.text.gameObject.transform.localPosition;
			anchorOrg = this.text.anchor;
			alignmentOrg = this.text.alignment;
		}
		this.text.anchor = !centered ? anchorOrg : TextAnchor.UpperCenter;
		float textX = !centered ? textPosOrg.x : 0f;
		Vector3 textPos = this.text.gameObject.transform.localPosition;
		textPos.x = textX;
		this.text.gameObject.transform.localPosition = textPos;
		this.text.alignment = !centered ? alignmentOrg : TextAlignment.Center;
		this.buttonNext.SetActive(false);
		// Next shows while lines remain; on the last page Close shows instead, if it is set.
		if (lineToShow < this.lines.Length) buttonNext.SetActive(true);
		else if (buttonClose) buttonClose.SetActive(true);
		if (buttonPrev) buttonPrev.SetActive(pageStart > 0);
	}

	public virtual void Next()
	{
		if (lineToShow < this.lines.Length) ShowLines();
		else if (closeOnEnd) CloseNow();
	}

	public virtual void Prev()
	{
		// Rebuilds pages from the start until one ends at or after the current page's start, which
		// leaves the previous page shown. From the page at 24 it shows 0, then 12.
		int start = pageStart;
		this.lineToShow = 0;
		do ShowLines(); while (lineToShow < start);
	}

	public virtual void Main()
	{
	}
}
