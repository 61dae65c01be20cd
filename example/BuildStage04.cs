using System.Collections.Generic;
using UnityEngine;

public static partial class Builders
{
	static void BuildStage04()
	{
		throw new System.NotImplementedException();
	}
}
