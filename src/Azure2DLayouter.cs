/*
 * Places a set of transforms on a grid inside the rectangle spanned by the topLeft and bottomRight
 * markers, filling it row by row with itemPerRow columns. The parameterless overload collects the
 * active direct children, and every overload ends in the List version. That version splits the
 * rectangle into equal cells and anchors the grid vertically and horizontally according to layout.
 * Positions are written as localPosition using the markers' localPosition, so markers and items
 * must share one parent space.
 */
using UnityEngine;
using System.Collections.Generic;

public class Azure2DLayouter : MonoBehaviour {
	public Transform topLeft, bottomRight;
	public Layout layout = Layout.CenterCenter;
	public int itemPerRow = 3;
	
	public enum Layout{
		TopLeft = 1, TopCenter = 2, TopRight = 3,
		CenterLeft = 4, CenterCenter = 5, CenterRight = 6,
		BottomLeft = 7, BottomCenter = 8, BottomRight = 9
	};
	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Inactive children are left out, so hidden items do not leave gaps in the grid.
	/// </summary>
	[ContextMenu ("Execute")]
	public void ApplyLayout(){
		Transform parent = gameObject.transform;
		
		int count = parent.childCount;
		
		List<Transform> children = new List<Transform>(count);
		
		for(int i = 0; i < count; i++){
			if(parent.GetChild(i).gameObject.activeSelf){
				children.Add (parent.GetChild(i));
			}
		}
		
		ApplyLayout (children, itemPerRow);
	}
	
	public void ApplyLayout(Transform[] items, int itemPerRow){
	
		List<Transform> children = new List<Transform>(items);
		
		ApplyLayout (children, itemPerRow);
	}
	
	public void ApplyLayout(List<Transform> items, int itemPerRow){
	
		if(items.Count <= 0){
			return;
		}
	
		// A zero or negative column count would divide by zero below, so it falls back to one
		// column.
		if(itemPerRow <= 0){
			itemPerRow = 1;
		}
		
		Vector3 center = (topLeft.localPosition + bottomRight.localPosition) * 0.5f;
		
		// Rows are rounded up so that a partial last row still gets a cell: 7 items at 3 per row
		// give 3 rows.
		int rowCount = Mathf.CeilToInt((float)items.Count / itemPerRow);
		
		
		Vector2 space = new Vector2();
		// Cell width and height: markers 6 units apart horizontally with 3 per row give space.x 2.
		space.x = (bottomRight.localPosition.x - topLeft.localPosition.x) / itemPerRow;
		space.y = (topLeft.localPosition.y - bottomRight.localPosition.y) / rowCount;
		
		Vector3 startPos = new Vector3();
		
		bool isInvertedY = false;
		bool isInvertedX = false;
		bool isCenteredX = false;
		
		switch(layout){
		case Layout.TopLeft:
		case Layout.TopCenter:
		case Layout.TopRight:
			// Top alignment puts the centre of the first row half a cell below the top edge.
			startPos.y = topLeft.localPosition.y - (space.y * 0.5f);
			break;
		
		case Layout.CenterLeft:
		case Layout.CenterCenter:
		case Layout.CenterRight:
			startPos.y = center.y;
			// Centre alignment starts above the midpoint by half the grid's height: 3 rows of
			// height 1 start 1 unit above center.y.
			startPos.y += (space.y * (rowCount - 1) * 0.5f);
			break;
		
		case Layout.BottomLeft:
		case Layout.BottomCenter:
		case Layout.BottomRight:
			// Bottom alignment starts at the lowest cell, and isInvertedY makes later rows step
			// upward, so row 0 sits at the bottom.
			startPos.y = bottomRight.localPosition.y + (space.y * 0.5f);
			isInvertedY = true;
			break;
			
		default:
			break;
		}
		
		switch(layout){
		case Layout.TopLeft:
		case Layout.CenterLeft:
		case Layout.BottomLeft:
			startPos.x = topLeft.localPosition.x + (space.x * 0.5f);
			break;
			
		case Layout.TopCenter:
		case Layout.CenterCenter:
		case Layout.BottomCenter:
			startPos.x = center.x;
			isCenteredX = true;
			break;
			
		case Layout.TopRight:
		case Layout.CenterRight:
		case Layout.BottomRight:
			// Right alignment walks leftward from the right edge, so the first item of each row is
			// the rightmost.
			startPos.x = bottomRight.localPosition.x - (space.x * 0.5f);
			isInvertedX = true;
			break;
		}
		
		for(int y = 0; y < rowCount; y++){
			
			List<Transform> listPerRow = new List<Transform>();
			
			for(int x = 0; x < itemPerRow; x++){
				int itemArrayPosition = y * itemPerRow + x;
				
				if(itemArrayPosition >= items.Count){
					break;
				}
				
				// Null entries still use a slot index but are not placed, so centring a row counts
				// only the items that really exist.
				if(items[itemArrayPosition] != null){
					listPerRow.Add(items[itemArrayPosition]);
				}
			}
			
			for(int x = 0; x < listPerRow.Count; x++){
				Vector3 pos = startPos;
				
				pos.x += (isInvertedX ? -1 : 1) * space.x * x;
				if(isCenteredX){
					// A centred row shifts back by half its own span: 2 items with space.x 2 shift
					// by 1, landing at center.x minus 1 and plus 1.
					pos.x -= ((listPerRow.Count - 1) * 0.5f) * space.x;
				}
				
				pos.y += (isInvertedY ? 1 : -1) * space.y * y;
				
				listPerRow[x].localPosition = pos;
			}
		}
	}
}
