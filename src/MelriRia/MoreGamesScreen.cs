/*
 * Builds a more-games screen from a list of tile data and a matching list of textures.
 * loadMoreGames sets the background and, for each entry, instantiates the wide or small tile
 * prefab, gives it its data and texture, and parents it under graphicsLayer. It then calls
 * setPositionsOfTiles to lay the tiles out in rows. Closing the screen closes the Screen component
 * and runs OnClose.
 */
using System;
using Prime31;
using SmartLocalization;
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
	[RequireComponent (typeof (Screen))]
	public class MoreGamesScreen : MonoBehaviour {

		public GameObject moreGamesTileSmall;
		public GameObject moreGamesTileWide;
		public tk2dUIItem closeButton;

		public System.Action OnClose;
		/// <summary>
		/// The highest row index used, so rows 0, 1 and 2 fit: three rows in all.
		/// </summary>
		public static readonly int MAX_LINES = 2;

		Screen parentScreen;
		public GameObject backgroundSprite;
		public GameObject graphicsLayer;
		List<GameObject> tiles;
		/// <summary>
		/// Position of the left small tile in row 0; delta is the row step in y, and delta2 is the
		/// x offset of the right small tile.
		/// </summary>
		Vector3 currentPosTile3Col = new Vector3(-200, 116, -1);
		float delta = -137;
		float delta2 = 400;

		void Start () {
			parentScreen = GetComponent<Screen>();
			closeButton.OnClick += onClose;
		}

		public MoreGamesScreen() 
		{
			tiles = new List<GameObject>();
		}
	

		public void loadMoreGames(List<MoreGamesTileData> gamesData, List<Texture2D> textures, Texture2D background)
		{
			SpriteRenderer bk_render = backgroundSprite.GetComponent<SpriteRenderer>();
			bk_render.sprite = Sprite.Create(background, new Rect(0,0,background.width,background.height), new Vector2(0.5f,0.5f), 1);

			for(int i = 0; i < gamesData.Count; i++)
			{
				GameObject gameTile;
				if(gamesData[i].isWide)
				{
					gameTile = GameObject.Instantiate(moreGamesTileWide);
				}
				else
				{
					gameTile = GameObject.Instantiate(moreGamesTileSmall);
				}
				
				gameTile.SetActive(true);
				
				MoreGamesTile moreScript = gameTile.GetComponent<MoreGamesTile>();
				moreScript.tileData = gamesData[i];

				// textures[i] pairs with gamesData[i], so textures needs at least as many entries
				// as gamesData.
				moreScript.initialize(textures[i]);
				
				gameTile.gameObject.transform.parent = graphicsLayer.transform;
				tiles.Add(gameTile);
			}
	
			setPositionsOfTiles();
		}
		

		public void setPositionsOfTiles()
		{
			// True when the current row holds one small tile, so the next small tile can sit
			// beside it.
			bool secondTileInCol = false;
			int curLinesNum = 0;
			for (int i = 0; i<tiles.Count; i++)
			{
				if(curLinesNum > MAX_LINES)
				{
					// Unity's Destroy takes effect after the current frame, so the reads below
					// still work on this tile.
					Destroy (tiles[i]);
				}
				
				MoreGamesTileData moreGamesTileData = tiles[i].GetComponent<MoreGamesTile>().tileData;
				if (moreGamesTileData.isWide)
				{
					//for wide tile always new line
					if(secondTileInCol)
					{
						//incress line
						curLinesNum++;
					}
					
					// For example, small, small, wide, small gives (-200,116) and (200,116), then
					// a wide row at (0,-21), then (-200,-158).
					if(curLinesNum <= MAX_LINES)
					{
						secondTileInCol = false;
						tiles[i].transform.localPosition = new Vector3(0, currentPosTile3Col.y + curLinesNum*delta, currentPosTile3Col.z);
						moreGamesTileData.index = i;
						curLinesNum++;
					}
					else
					{
						Destroy (tiles[i]);
					}					
				}
				else
				{	
					//small tile
					if (secondTileInCol)
					{
						secondTileInCol = false;
						tiles[i].transform.localPosition = currentPosTile3Col + new Vector3(delta2, curLinesNum*delta, 0);
						curLinesNum++;
					}else{
						secondTileInCol = true;
						tiles[i].transform.localPosition = currentPosTile3Col + new Vector3(0, curLinesNum*delta, 0);
					}
					// index records the tile's position in the tiles list.
					moreGamesTileData.index = i;
				}
			}
		}

		void onClose()
		{
			parentScreen.Close();
			
			if(OnClose != null)
			{
				OnClose();
			}
		}
	}
}
