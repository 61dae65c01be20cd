using System.Collections.Generic;
using UnityEngine;

public static partial class Builders
{
	static void BuildStage02()
	{
		throw new System.NotImplementedException();
	}
}
