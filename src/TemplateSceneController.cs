/*
 * View container whose lifecycle overrides only call the base versions. handleBackButton is empty,
 * so back presses do nothing in this view.
 */
using System;

[Serializable]
public class TemplateSceneController : ViewContainer
{
    public TemplateSceneController()
    {
    }

    public override void prepare()
    {
        base.prepare ();
    }

    public override void start()
    {
        base.start();
    }

    public override void stop()
    {
        base.stop();
    }

    public override void dispose()
    {
        base.dispose();
    }

    public override void handleBackButton()
    {
    }
}
