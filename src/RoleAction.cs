/*
 * One scripted step for the Role whose GameObject name equals k; Role.RunAction reads every field.
 */
using MiniFramework;

public class RoleAction : EntityLogic
{
    public enum DestroyType { NONE, DEFAULT, PARTICLE }
    public string k = string.Empty;
    [Display("延迟")]
    public float de;
    [Display("音效")]
    public string au = string.Empty;
    /// <summary>
    /// Animator layer given weight 1 while this action plays.
    /// </summary>
    public int al;
    /// <summary>
    /// Animator bool set true; "NONE", "default" and "CustomAction" are handled specially.
    /// </summary>
    public string an = string.Empty;
    [Display("持续")]
    public float d;
    [Display("速度")]
    public string s = string.Empty;
    [Display("相机")]
    public string cs = string.Empty;///相机的缩放


    [Display("位延")]
    public float mde;
    [Display("震屏")]
    public bool sh;
    [Display("反转")]
    public bool re;
    [Display("摧毁")]
    public DestroyType dey;
    [Display("提示")]
    public string tip = string.Empty;
}
