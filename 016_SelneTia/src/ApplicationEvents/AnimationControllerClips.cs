namespace ApplicationEvents
{
    /// <summary>
    /// Clips of the default transition animator, fired by their names; Idle stands for no
    /// animation. Values run from zero without gaps, as TransitionAnimationComponent indexes by them.
    /// </summary>
    public enum AnimationControllerClips
    {
        Idle,
        ScaleIn,
        ScaleOut
    }
}
