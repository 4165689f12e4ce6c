/*
 * Popup with back, video ad and purchase buttons: each plays the tap sound, runs its callback if
 * one is set, then closes the popup.
 */
using UnityEngine;

public class NotEnoughMoneyPopup : Popup {

    public delegate void BackDelegate();
    public BackDelegate backDelegate;
    public delegate void VideoAdDelegate();
    public VideoAdDelegate videoAdDelegate;
    public delegate void IapDelegate();
    public IapDelegate iapDelegate;


    public void onBack() {
        GUI2D.playTapSound();
        // The null checks let callers leave any callback unset.
        if( backDelegate != null ) {
            backDelegate();
        }
        // The popup closes whether or not a callback ran.
        close();
    }

    public void onVideoAd() {
        GUI2D.playTapSound();
        if( videoAdDelegate != null ) {
            videoAdDelegate();
        }
        close();
    }

    public void onIAP() {
        GUI2D.playTapSound();
        if( iapDelegate != null ) {
            iapDelegate();
        }
        close();
    }


    /// <summary>
    /// Closing by any other route counts as Back, so backDelegate still runs.
    /// </summary>
    public override void onClosePopup() {
        onBack();
    }
}
