/*
 * Base stage whose setPlayer and getStageName throw NotSupportedException unless overridden;
 * setOpenTriggerType does nothing by default.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public abstract class AbstractStage : MonoBehaviour, IStage
	{
		public virtual void setPlayer(Player player) {
			throw new NotSupportedException ();
		}

		public virtual string getStageName() {
			throw new NotSupportedException ();
		}

		public virtual void setOpenTriggerType(StageOpenTriggerType openTriggerType){}
	}
}
