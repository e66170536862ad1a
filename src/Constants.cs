/*
 * Holds the string names and values shared by the scripts: animation clip names passed to
 * Animation.CrossFade, GameObject tags, and one float constant.
 */
using UnityEngine;

/// <summary>
/// Only const members, so each value is compiled into the code that reads it, and a changed name
/// must still match the clip or tag set on the assets.
/// </summary>
public class Constants {
    //动画
    public const string ANIM_Idle = "Action_Idle";
    public const string ANIM_IdleTurnL = "Action_TurnL";
    public const string ANIM_IdleTurnR = "Action_TurnR";
    public const string ANIM_Happy = "Action_Happy";
    public const string ANIM_HappyEnd = "Action_HappyEnd";
    public const string ANIM_SadBegin = "Action_SadBegin";
    public const string ANIM_HappyLike = "Action_HappyLike";
    public const string ANIM_SadLike = "Action_SadLike";
    public const string ANIM_SadEnd = "Action_SadEnd";

    public const string ANIM_Lick = "Action_Lick";
    public const string ANIM_GlassesDown = "Action_glassdown";
    public const string ANIM_GlassesUp = "Action_glassup";
    public const string ANIM_CigarFireOn = "Action_CigarFireOn";
    public const string ANIM_CigarFireHold = "Action_CigarFireHold";
    public const string ANIM_CigarFireOff = "Action_CigarFireOff";
    /// <summary>
    /// Clip names looked up in each sunglasses Animation by SunGlassPlayAnimationBehaviour for the
    /// brow start and end events.
    /// </summary>
    public const string ANIM_SunGlassOpen = "Open";
    public const string ANIM_SunGlassClose = "Close";
	public const string ANIM_HelmetOpen = "Action_dissolve";
	public const string ANIM_HelmetClose = "Action_undissolve";
	/// <summary>
	/// Played by PlayEnableAnimationBehaviour each time its object is enabled.
	/// </summary>
	public const string ANIM_AlphaHan = "AlphaHan";
    public const string ANIM_FrogChangStatus = "bloom";


	public const string FilterObjTag = "ref_head";
	public const string MainCameraTag = "FaceUnityCamera";
	/// <summary>
	/// Matches Unity's built-in MainCamera tag, unlike MainCameraTag just above.
	/// </summary>
	public const string MainCameraTags = "MainCamera";
	public const string CameraViewTag = "CameraView";

	public const float FaceUnityFOV = 48.725f;
}
