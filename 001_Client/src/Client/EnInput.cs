namespace Client
{
    /// <summary>
    /// The guide's asked inputs, as the codes RoleControl.OnInputHandle passes to
    /// GuideManager.OnUserInput: a left-half touch changes colour, a right-half touch jumps.
    /// </summary>
    public enum EnInput
    {
        ACTCLICKRIGHT = InputKeyCode.jump,
        ACTCLICKLEFT = InputKeyCode.changeColor,
    }
}
