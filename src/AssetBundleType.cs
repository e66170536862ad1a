/// <summary>
/// Kinds of asset bundle content kept apart by the app: effects, textures, audio, scenes and
/// animation.
/// </summary>
public enum AssetBundleType
{
    /// <summary>
    /// 对象特效本地化包
    /// </summary>
    Effect, 
    /// <summary>
    /// 对象贴图本地化包
    /// </summary>
    Texture, 
    /// <summary>
    /// 对象音频本地化包
    /// </summary>
    Audio,   
    /// <summary>
    /// 场景Scene本地化包
    /// </summary>
    Scene,   
    /// <summary>
    /// 对象动画本地化包的缓存
    /// </summary>
    Animation, 

}
