// Stand-in for NGUI: UILabel (keeps text, font size, style and overflow; measures the printed size).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ResizeFreely }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] FontStyle mFontStyle;
	[SerializeField] Overflow mOverflow;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public FontStyle fontStyle { get { return mFontStyle; } set { mFontStyle = value; } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }

	// One character cell of fontSize per character, one line of fontSize per line.
	public Vector2 printedSize
	{
		get
		{
			if (mText.Length == 0) return new Vector2(0f, 0f);
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string line in lines) if (line.Length > longest) longest = line.Length;
			return new Vector2(longest * mFontSize, lines.Length * mFontSize);
		}
	}
}
