/*
 * Reuses GameOverAnim's armature chain as an opening comic that plays once per run: a static flag
 * hides it on later loads, and finishing hides it and dispatches ShowMoreGameItem.
 */
using UnityEngine;

public class GameStartAnim : GameOverAnim {
    private static bool _isPlayStartAnim;

    /// <summary>
    /// Does not call base.Start, so no skip listener is attached here.
    /// </summary>
    protected override void Start() {
        if (!_isPlayStartAnim) {
            PlayBoneAnim(FadeOut);
            _isPlayStartAnim = true;
        } else {
            gameObject.SetActive(false);
        }
    }

    protected override void FinishGameOverAnim() {
        gameObject.SetActive(false);
        MessageCenter.DispatchMessage("ShowMoreGameItem", null);
    }
}
