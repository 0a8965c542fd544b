// Stand-in for the app store's billing service: a billing service, so not rebuilt. It answers one
// second after asking and finds every purchase unpaid; only a test's own call may set paid, or add
// to what is owned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing {
	public static class Store {
		public static bool paid;
		public static readonly HashSet<string> owned = new HashSet<string>();

		public static bool IsOwned(string productId) {
			return owned.Contains(productId);
		}

		public static void Purchase(string productId, Action<bool> done) {
			Engine.Later(1, () => {
				if(paid) {
					owned.Add(productId);
				}
				Console.WriteLine("store: " + productId + (paid ? " paid" : " unpaid"));
				done(paid);
			});
		}

		public static void Restore(string productId, Action<bool> done) {
			Engine.Later(1, () => {
				Console.WriteLine("store: " + productId + (IsOwned(productId) ? " restored" : " not owned"));
				done(IsOwned(productId));
			});
		}

		internal static void reset() {
			paid = false;
			owned.Clear();
		}
	}
}
