/*
 * Recolors a set of UISprite references when the object is enabled, by the theme chosen in
 * SelectType and the WaveDie value saved in PlayerPrefs. OnEnable reads WaveDie and calls Setting,
 * which picks a color set by WaveDie modulo 3. A remainder of 1 gives the first set, 2 gives the
 * second, and 0 leaves every sprite as it was. In each matched case MainBG gets the set's
 * background color and each painted array gets one color for all its entries; which arrays are
 * painted depends on the theme.
 */
using UnityEngine;

public class ThemeColorChange : MonoBehaviour {
	/// <summary>
	/// Theme_none is -1 and matches no branch in Setting, so a component left at it recolors
	/// nothing; Theme_01 to Theme_05 take the values 0 to 4.
	/// </summary>
	public enum ThemeType
	{
		Theme_none=-1,
		Theme_01,
		Theme_02,
		Theme_03,
		Theme_04,
		Theme_05,
	}

	public UISprite MainBG;
	/// <summary>
	/// Each array is a group that receives one color; an empty array is fine, since its loop runs
	/// zero times.
	/// </summary>
	public UISprite[] ObjectA;
	public UISprite[] ObjectB;
	public UISprite[] ObjectC;
	public UISprite[] ObjectD;
	public UISprite[] ObjectE;
	public UISprite[] ObjectF;
	
	public ThemeType SelectType = ThemeType.Theme_none;
	
	//theme_1
	private Color Theme01_bg_1 = new Color(221f/255f , 205f/255f , 197f/255f);
	/// <summary>
	/// Components are written as 0-255 values over 255 to give Unity's 0-1 range, for example
	/// 212f/255f is about 0.831.
	/// </summary>
	private Color Theme01_ObjectA_1 = new Color(212f/255f , 201f/255f , 178f/255f);
	private Color Theme01_ObjectB_1 = new Color(172f/255f , 238f/255f , 197f/255f);
	private Color Theme01_ObjectC_1 = new Color(186f/255f , 208f/255f , 150f/255f);
	private Color Theme01_ObjectD_1 = new Color(185f/255f , 246f/255f , 166f/255f);
	
	/// <summary>
	/// In the second variant, _g1 is the background's color and _g2 its gradient top.
	/// </summary>
	private Color Theme01_bg_2_g1 = new Color(201f/255f , 177f/255f , 142f/255f);
	private Color Theme01_bg_2_g2 = new Color(236f/255f , 215f/255f , 215f/255f);
	private Color Theme01_ObjectA_2 = new Color(195f/255f , 185f/255f , 142f/255f);
	private Color Theme01_ObjectB_2 = new Color(140f/255f , 206f/255f , 127f/255f);
	private Color Theme01_ObjectC_2 = new Color(165f/255f , 176f/255f , 148f/255f);
	private Color Theme01_ObjectD_2 = new Color(191f/255f , 174f/255f , 174f/255f);


	//theme_2
	private Color Theme02_bg_1 = new Color(223f/255f , 208f/255f , 208f/255f);
	private Color Theme02_ObjectA_1 = new Color(225f/255f , 203f/255f , 132f/255f);
	private Color Theme02_ObjectB_1 = new Color(216f/255f , 157f/255f , 157f/255f);
	private Color Theme02_ObjectC_1 = new Color(223f/255f , 180f/255f , 180f/255f);
	private Color Theme02_ObjectD_1 = new Color(129f/255f , 99f/255f , 99f/255f);
	
	private Color Theme02_bg_2 = new Color(159f/255f , 161f/255f , 17f/255f);
	private Color Theme02_ObjectA_2 = new Color(1f , 186f/255f , 171f/255f , 167f/255f);
	private Color Theme02_ObjectB_2 = new Color(190f/255f , 135f/255f , 131f/255f);
	private Color Theme02_ObjectC_2 = new Color(219f/255f , 144f/255f , 144f/255f);
	private Color Theme02_ObjectD_2 = new Color(114f/255f , 69f/255f , 69f/255f);

	//theme_3
	private Color Theme03_bg_1 = new Color(226f/255f , 227f/255f , 184f/255f);
	private Color Theme03_ObjectA_1 = new Color(178f/255f , 150f/255f , 202f/255f);
	private Color Theme03_ObjectB_1 = new Color(187f/255f , 210f/255f , 229f/255f);
	private Color Theme03_ObjectC_1 = new Color(148f/255f , 145f/255f , 189f/255f);
	private Color Theme03_ObjectD_1 = new Color(129f/255f , 99f/255f , 99f/255f);
	private Color Theme03_ObjectE_1 = new Color(201f/255f , 176f/255f , 176f/255f);
	private Color Theme03_ObjectF_1 = new Color(215f/255f , 221f/255f , 234f/255f);
	
	private Color Theme03_bg_2 = new Color(227f/255f , 184f/255f , 184f/255f);
	private Color Theme03_ObjectA_2 = new Color(85f/255f , 92f/255f , 144f/255f);
	private Color Theme03_ObjectB_2 = new Color(1f , 162f/255f , 209f/255f);
	private Color Theme03_ObjectC_2 = new Color(211f/255f , 123f/255f , 212f/255f);
	private Color Theme03_ObjectD_2 = new Color(217f/255f , 142f/255f , 218f/255f);
	private Color Theme03_ObjectE_2 = new Color(1f , 180f/255f , 218f/255f);
	private Color Theme03_ObjectF_2 = new Color(1f , 162f/255f, 209f/255f);

	//theme_4
	private Color Theme04_bg_All_1 = new Color(219f/255f, 219f/255f, 219f/255f);
	/// <summary>
	/// Theme 4 uses one grey per variant for the background and every painted group alike.
	/// </summary>
	private Color Theme04_bg_All_2 = new Color(165f/255f , 165f/255f , 165f/255f);

	//theme_5
	private Color Theme05_bg_1 = new Color(202f/255f , 208f/255f , 171f/255f);
	/// <summary>
	/// Both Theme 5 backgrounds use a gradient: each _g color is the top paired with bg_1 or bg_2.
	/// </summary>
	private Color Theme05_bg_1_g = new Color(1f , 225f/255f , 225f/255f);

	private Color Theme05_ObjectA_1 = new Color(227f/255f , 197f/255f , 138f/255f);
	private Color Theme05_ObjectB_1 = new Color(214f/255f , 216f/255f , 211f/255f);
	private Color Theme05_ObjectC_1 = new Color(1f , 186f/255f , 101f/255f);
	private Color Theme05_ObjectD_1 = new Color(1f , 195f/255f , 165f/255f);


	private Color Theme05_bg_2 = new Color(116f/255f , 182f/255f , 163f/255f);
	private Color Theme05_bg_2_g = new Color(1 , 146f/255f , 146f/255f);

	private Color Theme05_ObjectA_2 = new Color(116f/255f , 182f/255f , 144f/255f);
	private Color Theme05_ObjectB_2 = new Color(214f/255f , 216f/255f , 211f/255f);

	/// <summary>
	/// Only its remainder modulo 3 matters to Setting.
	/// </summary>
	int WaveDie = 0;
	
	// Use this for initialization
	void OnEnable () 
	{
		// Read on every enable rather than once, so a new saved value takes effect the next time
		// the object is enabled.
		WaveDie = PlayerPrefs.GetInt("WaveDie" , 0);
		Setting();
	}
	
	void Setting()
	{
		// Examples: WaveDie 4 gives 4 % 3 = 1, the first set; 5 gives the second set; 6 gives 0,
		// so nothing changes. A negative stored value gives a negative remainder in C# and also
		// changes nothing.
		if(SelectType == ThemeType.Theme_01)
		{
			if(WaveDie%3==1)
			{
				MainBG.color = Theme01_bg_1;
				MainBG.applyGradient = false;
				for(int i=0; i<ObjectA.Length; i++)
				{
					// Every sprite in the group gets the same color, whatever the array's length.
					ObjectA[i].color = Theme01_ObjectA_1;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme01_ObjectB_1;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme01_ObjectC_1;
				}
				for(int i=0; i<ObjectD.Length; i++)
				{
					ObjectD[i].color = Theme01_ObjectD_1;
				}
			}
			else if(WaveDie%3==2)
			{
				MainBG.color = Theme01_bg_2_g1;
				// The first variant switches applyGradient off again.
				MainBG.applyGradient = true;
				MainBG.gradientTop = Theme01_bg_2_g2;
				
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme01_ObjectA_2;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme01_ObjectB_2;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme01_ObjectC_2;
				}
				for(int i=0; i<ObjectD.Length; i++)
				{
					ObjectD[i].color = Theme01_ObjectD_2;
				}
			}
		}
		else if(SelectType == ThemeType.Theme_02)
		{
			if(WaveDie%3==1)
			{
				// Themes 2, 3 and 4 leave applyGradient and gradientTop untouched, so whatever
				// MainBG held before stays in effect.
				MainBG.color = Theme02_bg_1;
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme02_ObjectA_1;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme02_ObjectB_1;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme02_ObjectC_1;
				}
				for(int i=0; i<ObjectD.Length; i++)
				{
					ObjectD[i].color = Theme02_ObjectD_1;
				}
			}
			else if(WaveDie%3==2)
			{
				// Unlike Theme 1, the second variant here sets a flat background color only.
				MainBG.color = Theme02_bg_2;
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme02_ObjectA_2;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme02_ObjectB_2;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme02_ObjectC_2;
				}
				for(int i=0; i<ObjectD.Length; i++)
				{
					ObjectD[i].color = Theme02_ObjectD_2;
				}
			}
		}
		else if(SelectType == ThemeType.Theme_03)
		{
			if(WaveDie%3==1)
			{
				// Theme 3 is the only theme that also paints ObjectE and ObjectF.
				MainBG.color = Theme03_bg_1;
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme03_ObjectA_1;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme03_ObjectB_1;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme03_ObjectC_1;
				}
				for(int i=0; i<ObjectD.Length; i++)
				{
					ObjectD[i].color = Theme03_ObjectD_1;
				}
				for(int i=0; i<ObjectE.Length; i++)
				{
					ObjectE[i].color = Theme03_ObjectE_1;
				}
				for(int i=0; i<ObjectF.Length; i++)
				{
					ObjectF[i].color = Theme03_ObjectF_1;
				}
			}
			else if(WaveDie%3==2)
			{
				MainBG.color = Theme03_bg_2;
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme03_ObjectA_2;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme03_ObjectB_2;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme03_ObjectC_2;
				}
				for(int i=0; i<ObjectD.Length; i++)
				{
					ObjectD[i].color = Theme03_ObjectD_2;
				}
				for(int i=0; i<ObjectE.Length; i++)
				{
					ObjectE[i].color = Theme03_ObjectE_2;
				}
				for(int i=0; i<ObjectF.Length; i++)
				{
					ObjectF[i].color = Theme03_ObjectF_2;
				}
			}
		}
		else if(SelectType == ThemeType.Theme_04)
		{
			if(WaveDie%3==1)
			{
				// Only ObjectA to ObjectC are painted here; ObjectD to ObjectF keep their colors.
				MainBG.color = Theme04_bg_All_1;
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme04_bg_All_1;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme04_bg_All_1;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme04_bg_All_1;
				}
			}
			else if(WaveDie%3==2)
			{
				MainBG.color = Theme04_bg_All_2;
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme04_bg_All_2;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme04_bg_All_2;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme04_bg_All_2;
				}
			}
		}
		else if(SelectType == ThemeType.Theme_05)
		{
			if(WaveDie%3==1)
			{
				MainBG.color = Theme05_bg_1;
				// Both Theme 5 variants turn the gradient on, each with its own top color.
				MainBG.applyGradient = true;
				MainBG.gradientTop = Theme05_bg_1_g;
				
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme05_ObjectA_1;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme05_ObjectB_1;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme05_ObjectC_1;
				}
				for(int i=0; i<ObjectD.Length; i++)
				{
					ObjectD[i].color = Theme05_ObjectD_1;
				}
			}
			else if(WaveDie%3==2)
			{
				MainBG.color = Theme05_bg_2;
				MainBG.applyGradient = true;
				MainBG.gradientTop = Theme05_bg_2_g;
				
				for(int i=0; i<ObjectA.Length; i++)
				{
					ObjectA[i].color = Theme05_ObjectA_2;
				}
				for(int i=0; i<ObjectB.Length; i++)
				{
					ObjectB[i].color = Theme05_ObjectB_2;
				}
				for(int i=0; i<ObjectC.Length; i++)
				{
					ObjectC[i].color = Theme05_ObjectA_2;
				}
				for(int i=0; i<ObjectD.Length; i++)
				{
					ObjectD[i].color = Theme05_ObjectA_2;
				}
			}
		}
	}

	/// <summary>
	/// Nothing runs at start: colors come from OnEnable, which for an object enabled at load also
	/// runs before Start.
	/// </summary>
	void Start () 
	{
	}
}
