/*
 * Scene-wide lookup from EmojiType to animation frames set up in the inspector; Awake stores this
 * component in the static field.
 */
using UnityEngine;

namespace Ludo
{
    public class EmojiSpriteHolder : MonoBehaviour
    {
        public static EmojiSpriteHolder instance;
        public EmojiSpriteAnimations[] emojiSpriteHolder;
        [System.Serializable]
        public class EmojiSpriteAnimations
        {
            public Sprite[] sprites;
            public EmojiType emojiType;
        }

        [System.Serializable]
        public enum EmojiType
        {
            Zombie = 0,
            Cry,
            SadGreen,
            Sad,
            Love,
            Sigar,
            Crying,
            Angry,
        }
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Scans in order and returns the first entry whose type matches, so later duplicates are
        /// ignored; returns null when no entry matches.
        /// </summary>
        public Sprite[] GetEmojiSprites(EmojiType emojiType)
        {
            for (int i = 0; i < emojiSpriteHolder.Length; i++)
            {
                if (emojiSpriteHolder[i].emojiType == emojiType)
                {
                    return emojiSpriteHolder[i].sprites;
                }
            }

            return null;
        }
    }
}
