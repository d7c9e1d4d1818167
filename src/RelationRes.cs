/*
 * Holds the sprites for one level; Map copies them into its static selectIcons after instantiating
 * the level.
 */
using UnityEngine;

public class RelationRes : MonoBehaviour
{
    public Sprite[] selectIcons;/// 当前关卡对应的素材
}
