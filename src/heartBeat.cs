/*
 * Pulses a UI image's colour and scale between start and end values, faster as the linked health
 * bar empties.
 */
using UnityEngine;
using UnityEngine.UI;

public class heartBeat : MonoBehaviour
{
    bool isDown;
    float forceAmount;
    float forceFactor;

    Color startColor;
    public Color endColor;
    Vector3 startSize;
    Vector3 endSize;

    Image im;

    public Image hpBar;
    // Use this for initialization
    void Start()
    {
        startSize = transform.localScale;
        im = GetComponent<Image>();
        startColor = im.color;
        endSize = Vector3.one * 1.2f;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDown)
        {
            // The rate is 10 times the missing health fraction, e.g. fill 0.7 gives 3 per second,
            // so one swell takes about a third of a second; at full health the pulse stops.
            forceAmount += (Time.deltaTime * (10 - hpBar.fillAmount * 10));
            if (forceAmount >= 1f)
            {
                isDown = !isDown;
            }
        }
        else
        {
            forceAmount -= Time.deltaTime* (10 - hpBar.fillAmount * 10);
            if (forceAmount <= 0)
            {
                isDown = !isDown;
            }
        }
        im.color = Color.Lerp(startColor, endColor, forceAmount);
        transform.localScale = Vector3.Lerp(startSize, endSize, forceAmount);

    }
}
