// Stand-in for NGUI: the widgets (UIWidget, UILabel, UISprite, UITexture) keep their values; nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100, height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	string mText = "";
	public int fontSize = 16;
	public Color effectColor = Color.black, gradientTop = Color.white, gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// Each character taken as fontSize wide, lines wrapped at the label's width.
	public Vector2 printedSize
	{
		get
		{
			int w = 0, lines = 0;
			foreach (string line in mText.Split('\n'))
			{
				w = Math.Max(w, Math.Min(line.Length * fontSize, width));
				lines += Math.Max(1, (line.Length * fontSize + width - 1) / Math.Max(width, 1));
			}
			return new Vector2(w, lines * fontSize);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
