/*
 * Base stage settings whose three required-resource lists throw NotSupportedException unless a
 * subclass overrides them, so each stage type must supply its own lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia {
	public abstract class AbstractStageSetting : MonoBehaviour, IStageSettings 
	{
		public virtual List<string> requiredPrefabs {
			get {
				throw new NotSupportedException ();
			}
		}

		public virtual List<string> requiredSounds {
			get {
				throw new NotSupportedException ();
			}
		}

		public virtual List<string> requiredTextAssets {
			get {
				throw new NotSupportedException ();
			}
		}
	}
}
