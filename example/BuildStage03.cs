using System.Collections.Generic;
using UnityEngine;

public static partial class Builders
{
	static void BuildStage03()
	{
		throw new System.NotImplementedException();
	}
}
