/*
 * Holds one icons string, tagged with the Display label 图标.
 */
using MiniFramework;

public class SelectAction : EntityLogic
{
    [Display("图标")]
    public string icons = string.Empty;
}
