/// <summary>
/// Banner options passed to the Amazon Android plugin as plain ints; the plugin defines the values.
/// </summary>
public enum AmazonBannerSize
{
}

public enum AmazonBannerPlacement
{
}

public enum AmazonBannerType
{
}

/// <summary>
/// What the plugin reports about a loaded ad.
/// </summary>
public class AmazonAdProperties
{
    public bool canExpand;
    public bool canPlayAudio;
    public bool canPlayVideo;
    public AmazonBannerType adType;
}
