/*
 * Administrator record whose id, name and master flag are set by the constructor and exposed only
 * through read-only properties.
 */
using Pridavex.SB.Controls;

namespace Pridavex.SB.ServerInclude {
	public class AdminInfo {
		public AdminInfo(int id, string name, bool isMaster) {
			this.id = id;
			this.name = name;
			this.isMaster = isMaster;
		}

		public string Name {
			get { return name; }
		}

		public bool IsMaster {
			get { return isMaster; }
		}

		public int ID {
			get { return id; }
		}

		/// <summary>
		/// Shared placeholder record with id -1, no name and no master rights.
		/// </summary>
		public static AdminInfo Empty = new AdminInfo(-1, "", false);

		private bool isMaster = false;
		private string name = "";
		private int id = -1;

	}
}
