using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void WhatsNext()
	{
		Cam("Main Camera");
		Add<WhatsNext>(Obj("WhatsNext"), "topbar", Toolkit("topbar"), "whatsnext1", Toolkit("whatsnext1"));
	}
}
