/*
 * Sets the sprite of a reel-side puzzle piece from a named atlas, and plays the piece's glow sound
 * and particles and fades out its background.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
    public class PuzzlePiece : MonoBehaviour {
        public GameObject puzzlePieceObject;
        public tk2dSprite puzzlePieceSprite;
        public SpriteRenderer puzzlePieceBackground;
        public ParticleSystem flashSystem;
        public AudioClip pieceGlowSound;

        public List<PuzzleAtlas> puzzlePieceAtlases = new List<PuzzleAtlas>();

        /// <summary>
        /// The atlas is found by exact name. On a miss the error is logged and the sprite is left
        /// unchanged. Otherwise the sprite name is itemName + "_piece", for example "shell" becomes
        /// "shell_piece".
        /// </summary>
        public void setPuzzlePiece(string itemName, string atlasName) {
            PuzzleAtlas atlas = puzzlePieceAtlases.Find(candidate => candidate.atlasName == atlasName);

            if (atlas == null) {
                LogManager.sharedManager.LogError("Cannot find atlas with name " + atlasName + " in puzzlePieceAtlases");
                return;
            }

            puzzlePieceSprite.SetSprite(atlas.atlas, itemName + "_piece");
        }

        public void Flash() {
            SoundManager.sharedManager().playEffect(pieceGlowSound);
            flashSystem.Play();
        }

        public void FadeBackground() {
            var tween = puzzlePieceBackground.Fade(0.5f, 0.0f);
            Go.addTween(tween);
        }
    }
}
