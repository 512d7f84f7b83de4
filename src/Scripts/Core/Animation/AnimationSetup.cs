/*
 * A VoBehaviour subclass that declares no members of its own.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Animation
{
    public class AnimationSetup : VoBehaviour
    {
        
        
    }
}
