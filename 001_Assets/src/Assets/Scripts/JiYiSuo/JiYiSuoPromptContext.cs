/*
 * Carries the atlas, sprite name and value text for a JiYiSuo prompt.
 */
namespace Assets.Scripts.JiYiSuo
{
    public class JiYiSuoPromptContext
    {
        public string Atlas;
        public string SpriteName;
        public string ValueString;
    }
}
