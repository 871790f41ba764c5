// Stands in for EZGUI's AutoSpriteBase: a sprite with animations; keeps the animation and frame the scripts select.
public abstract class AutoSpriteBase : SpriteBase
{
    public UVAnimation[] animations = new UVAnimation[0];

    int m_curAnim = -1;
    int m_curFrame;

    public void PlayAnim(int index)
    {
        m_curAnim = index;
        m_curFrame = 0;
    }

    public void PlayAnim(string name)
    {
        m_curAnim = -1;
        for (int i = 0; i < animations.Length; ++i)
        {
            if (animations[i] != null && animations[i].name == name)
            {
                m_curAnim = i;
                break;
            }
        }
        m_curFrame = 0;
    }

    public void DoAnim(int index)
    {
        if (m_curAnim != index)
        {
            PlayAnim(index);
        }
    }

    public void SetCurFrame(int index)
    {
        m_curFrame = index;
    }
}
