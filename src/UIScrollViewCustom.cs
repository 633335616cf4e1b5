/*
 * Snaps the scroll view to whole pages when the finger is released, tracking the current page in
 * pageNum. Page n rests near x = (n-1) × -450. A release more than about 50 units past that rest
 * position moves one page forward or back, within 1..pageMax.
 */
using UnityEngine;

// 指を離したときにページ単位でスクロール位置を合わせる
public class UIScrollViewCustom : UIScrollView
{	
	private int pageNum = 1;

	public int pageMax = 1;


	/// <summary>
	/// Lets the base scroll view handle the press first, then on release starts a SpringPanel with
	/// strength 13 toward the chosen page's x. Example: on page 2 of 3, a release at x -520 is
	/// below -500, so the view springs to -903 and pageNum becomes 3.
	/// </summary>
	public void Press(bool pressed)
	{
		base.Press (pressed);

		if (!pressed)
		{
			if (pageNum == 1)
			{
				if(transform.localPosition.x < -53 && pageMax > 1)
					//2ページ目へ進む場合
				{
					SpringPanel.Begin (this.gameObject, new Vector3 (-453, 0, 0), 13);
					pageNum = 2;
				}
				else
				{
					SpringPanel.Begin (this.gameObject, new Vector3(0, 0, 0), 13);
				}
			}
			else if(pageNum == pageMax)
			{
				if(transform.localPosition.x > (pageNum-1)*(-450)+50)//ページ番号を1つ戻す場合
				{
					SpringPanel.Begin (this.gameObject, new Vector3 ((pageNum-1 -1)*(-450) - 3, 0, 0), 13);
					pageNum --;
				}
				else
				{
					SpringPanel.Begin (this.gameObject, new Vector3 ((pageNum-1)*(-450), 0, 0), 13);
				}
			}
			else
			{
				if(transform.localPosition.x > (pageNum-1)*(-450)+50)//ページ番号を1つ戻す場合
				{
					SpringPanel.Begin (this.gameObject, new Vector3 ((pageNum-1 -1)*(-450) - 3, 0, 0), 13);
					pageNum --;
				}
				else if(transform.localPosition.x < (pageNum-1)*(-450)-50)//ページ番号を1つ進める場合
				{
					SpringPanel.Begin (this.gameObject, new Vector3 ((pageNum-1 +1 )*(-450) - 3, 0, 0), 13);
					pageNum ++;
				}
				else
				{
					SpringPanel.Begin (this.gameObject, new Vector3 ((pageNum-1)*(-450) - 3, 0, 0), 13);
				}
			}
		}
	}
}
