using FyberPlugin;
using UnityEngine;

//Скрипт используется на префабе дополнительных наград и ставит его неактивным в случае, если пользователю еще не загрузили предложения не видео
public class CheckerForButton : MonoBehaviour
{
    public string reward = string.Empty;
    void OnEnable()
    {
        // Hides the button when ads are off or when a reward is named and not whitelisted; an
        // empty reward skips the whitelist check.
        if (!InterstitialAd.Ads || (reward.Length > 0 && !RewardedVideo.IsWhitelistReward(reward)))
        {
            this.gameObject.SetActive(false);
        }
    }
}
