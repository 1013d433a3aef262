using DG.Tweening;
using UnityEngine;

namespace TeenPatti
{
    /// <summary>
    /// A part of a screen that scales in when the screen shows and out when it hides.
    /// </summary>
    public class AnimatableObject : MonoBehaviour
    {
        [SerializeField]
        private float animationTime = 0.2f;

        public void Animate(bool isShow)
        {
            if (isShow)
            {
                transform.localScale = Vector3.zero;
            }
            transform.DOScale(isShow ? Vector3.one : Vector3.zero, animationTime);
        }
    }
}
