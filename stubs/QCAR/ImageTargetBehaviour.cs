// Stand-in for the AR SDK's image target component: a trackable printed image. Scripts only switch
// it on and off (enabled); everything else is in TrackableBehaviour.

public class ImageTargetBehaviour : TrackableBehaviour
{
}
