using UnityEngine;
using MelriRia;

// Holds puzzle piece information which is :
// puzzlePiece = the name of the puzzle piece.
// puzzlePieceAtlas = the atlas name where the puzzle piece sprite belongs to.
// puzzlePieceObject = is set when the larger symbol is set with the sprites as it's children.
// Each larger symbol holds it's own puzzle piece data object which lets it know if it has a puzzle piece and which one.
// If a puzzle piece is found and the symbol is a big one, the puzzlePieceObject is set as the larger symbol's child, at the end of every symbol set 
// within the larger symbol. This setting gets executed when the reels movement has stopped because at all during movement, 
// the symbols are just a blurred version of the actual symbol.
public class PuzzleSideExperienceSymbolData : ISideExperienceSymbolData {

	/// <summary>
	/// The constructor doesn't set this, so it stays null until the larger symbol attaches the
	/// piece.
	/// </summary>
	public GameObject puzzlePieceObject;
	/// <summary>
	/// The empty defaults are always overwritten by the constructor, which stores whatever is
	/// passed, null included.
	/// </summary>
	public string puzzlePiece = string.Empty;
	public string puzzlePieceAtlas = string.Empty;
	
	public PuzzleSideExperienceSymbolData(string puzzlePiece, string puzzlePieceAtlas)
	{
		this.puzzlePiece = puzzlePiece;
		this.puzzlePieceAtlas = puzzlePieceAtlas;
	}
	
	/// <summary>
	/// Fixed for this class, so callers can tell puzzle data apart from other side experience data.
	/// </summary>
	public SideExperienceDataType type {
		get { return SideExperienceDataType.PUZZLE_EXPERIENCE; }
	}
}
