/*
 * Defines the properties every hookable object exposes: weight, strength, aggressiveness,
 * experience and display asset.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace Minigame {
	public abstract class Catchable {
		public abstract Single Weight { get; }
		public abstract Single Strenght { get; }
		public abstract Single Aggressiveness { get; }
		public abstract Int32 Experience { get; }
		public abstract Asset CatchableAsset { get; }
	}
}
