// Replacement for DOTween's settings enums (only the values the game's scripts name, plus the default ease).
namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        Linear,
        InOutCirc,
        OutBack,
        InBack,
        OutQuart,
        InOutCubic,
        InOutExpo
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast
    }

    public enum UpdateType
    {
        Normal
    }
}
