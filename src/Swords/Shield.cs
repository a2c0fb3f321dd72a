/*
 * A weapon that reports every incoming direction as defended, whatever its orientation.
 */
using System;
using UnityEngine;

namespace Swords
{
    public class Shield : Weapon
    {
		public override event Action<Vector3, bool> TryAttack;

        public override bool IsDefending(Vector3 upVector)
        {
            return true;
        }
    }
}
