/*
 * Rolls a whole number from 0 to 100 and succeeds when probability is at least the roll; 50 passes
 * 51 of 101 rolls.
 */
using System;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Platform;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telretor.Application.Entities
{
    public static class ProbabilityUtils
    {
		public static bool CheckProbability(float probability)
		{
			int min = 0;
			int max = 100;
			var val = UnityEngine.Random.Range(min, max + 1);

			if (probability >= val)
				return true;
			else
				return false;
		}
	}
}
