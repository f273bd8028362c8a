/*
 * Base for scene screens: a button hook that subclasses override, helpers that play a tween
 * backwards, and a LoadData coroutine that by default only waits a frame.
 */
namespace SenceSystem
{
    using System.Collections;
    using UnityEngine;

    public class SenceBase : MonoBehaviour
    {
        protected virtual void TouchEvent(GameObject btn)
        {
        }

        /// <summary>
        /// Swaps from and to and restarts, so each call plays the opposite direction.
        /// </summary>
        protected void ReverseTweenAlpha(TweenAlpha _tween)
        {
            float to = _tween.to;
            _tween.to = _tween.from;
            _tween.from = to;
            _tween.ResetToBeginning();
            _tween.enabled = true;
        }

        protected void ReverseTweenPosition(TweenPosition _tween)
        {
            _tween.gameObject.SetActive(true);
            Vector3 to = _tween.to;
            _tween.to = _tween.from;
            _tween.from = to;
            _tween.ResetToBeginning();
            _tween.enabled = true;
        }

        protected virtual IEnumerator LoadData()
        {
            yield return 0;
        }
    }
}
