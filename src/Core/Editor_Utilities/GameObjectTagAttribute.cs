using System;
using UnityEngine;

namespace BeastBreaker
{
    /// <summary>
    /// Custom [GameObjectTag] Attribute.
    /// 
    /// This will draw a TagField just like the inspector's tag selection drop down.
    /// Used in monobehavior scripts to create drop downs in unity editor that list the available unity tags and return a string value.
    /// Usage: [GameObjectTag]  public string someTagValue;
    /// </summary>
    public class GameObjectTagAttribute : PropertyAttribute
    {
        public GameObjectTagAttribute()
        {
        }
    }
}
