/*
 * Guide view that adds nothing to GuideView's shared behavior.
 */
using UnityEngine;
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Guide
{
    public class Guide_B09_Formation : GuideView
    {
    }
}
