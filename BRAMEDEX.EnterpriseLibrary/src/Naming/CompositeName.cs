/*
 * Name made of an ordered list of string components joined by "/". Strings given to the string
 * constructor, Add and AddAll are split on "/" into several components, and ToString joins them
 * back. CompareTo works on that joined text, while StartsWith and EndsWith compare component by
 * component. GetPrefix, GetSuffix and Clone return new instances built on copies, but GetAll hands
 * out the live list.
 */
using System;
using System.Collections.Specialized;
using System.Text;

namespace BRAMEDEX.EnterpriseLibrary.Naming {
	/// <summary>
	/// Implementation of the IName itnerface as a composite name on strings
	/// </summary>
	[Serializable]
	public class CompositeName : IName, ICloneable {


		public const string NAME_DELIMITER = "/";




		private StringCollection mComponents;





		/// <summary>
		/// some common initializer code
		/// </summary>
		protected void Init() {
			this.mComponents = new StringCollection();
		}



		/// <summary>
		/// Initializes an empty Composite Name
		/// </summary>
		public CompositeName() {
			Init();
		}



		/// <summary>
		/// Initializes a new naming context with the specified components
		/// </summary>
		/// <param name="components">list of String names of name components</param>
		public CompositeName(StringCollection components)
		{
			Init();
			if (components != null) {
				foreach (string c in components) {
					this.mComponents.Add(c);
				}
			}
		}



		/// <summary>
		/// Initializes a new instance by parsing a String using NAME_DELIMITER specified
		/// </summary>
		/// <param name="name">String to be parsed into name components</param>
		public CompositeName(string name)
		{
			Init();
			if (name != null) {
				// Split keeps empty pieces, so "a//b" gives "a", "", "b", and "" gives one empty
				// component rather than none.
				this.mComponents.AddRange( name.Split(NAME_DELIMITER.ToCharArray()) );
			}
		}




		#region NAME INTERFACE IMPLEMENTATION


		public IName Add(int pPosition, string pComponent) {
			if (pComponent == null) {
				throw new NamingException("Argument pComponent in Add method call of CompositeName must not be null");
			}

			// A component holding "/" is inserted as several components: for example, Add(1,
			// "x/y") on a/b gives a/x/y/b. A negative position reaches Insert, which throws
			// ArgumentOutOfRangeException.
			string[] c = pComponent.Split(NAME_DELIMITER.ToCharArray());

			if (this.mComponents.Count > pPosition) {
				for (int i = 0; i < c.Length; i++) {
					this.mComponents.Insert(pPosition + i, c[i]);
				}

			} else {
				// Positions at or past the end pad with empty components up to pPosition, so
				// Add(4, "x") on a/b gives a/b///x.
				int cnt = this.mComponents.Count;

				for (int i = 0; i < (pPosition - cnt); i++) {
					this.mComponents.Add("");
				}

				this.mComponents.AddRange(c);
			}

			return this;
		}



		public IName Add(string pComponent) {
			return Add(this.mComponents.Count, pComponent);
		}



		public IName AddAll(int pPosition, IName pName) {
			if (pName == null) {
				throw new NamingException("Argument pName in AddAll method call of CompositeName must not be null");
			}
			StringCollection sc = pName.GetAll();
			StringBuilder sb = new StringBuilder();
			
			foreach (String s in sc) {
				sb.Append(s).Append(NAME_DELIMITER);
			}
			// An empty pName adds nothing.
			if (sb.Length == 0) {
				return this;
			}
			// Drops the trailing delimiter.
			sb.Remove(sb.Length - 1, 1);

			return Add(pPosition, sb.ToString());
		}




		public IName AddAll(IName pName) {
			return AddAll(this.mComponents.Count, pName);
		}



		public int CompareTo(object pObject) {
			if (pObject == null || !(pObject is IName)) {
				throw new NamingException("Argument pObject in CompareTo method call of CompositeName must not be null and must be of type IName");
			}

			StringCollection sc = ((IName)pObject).GetAll();
			// This compares the joined strings with culture-sensitive String.CompareTo rather than
			// component by component.
			return this.ToString().CompareTo(ToString(sc));
		}



		public bool EndsWith(IName pName) {
			if (pName == null) {
				throw new NamingException("Argument pName in EndsWith method call of CompositeName must not be null");
			}

			StringCollection sc = pName.GetAll();
			StringCollection cn = this.GetAll();

			if (sc.Count > cn.Count) {
				return false;
			}
			
			// This aligns pName with the tail: for a/b/c ending with b/c, off is 1 and b, c are
			// matched against positions 1 and 2.
			int off = cn.Count - sc.Count;
			for (int i = 0; i < sc.Count; i++) {
				if (!sc[i].Equals(cn[i + off])) {
					return false;
				}
			}
			return true;
		}



		public bool StartsWith(IName pName) {
			if (pName == null) {
				throw new NamingException("Argument pName in StartsWith method call of CompositeName must not be null");
			}

			StringCollection sc = pName.GetAll();
			StringCollection cn = this.GetAll();
			
			if (sc.Count > cn.Count) {
				return false;
			}
			
			for (int i = 0; i < sc.Count; i++) {
				if (!sc[i].Equals(cn[i])) {
					return false;
				}
			}

			return true;
		}



		public string Get(int pPosition) {
			// Positions at or past Size give null, while a negative one reaches the indexer and
			// throws.
			if (this.mComponents.Count <= pPosition) {
				return null;
			}

			return this.mComponents[pPosition];
		}



		/// <summary>
		/// This returns the internal list itself, so a caller's changes alter this name.
		/// </summary>
		public StringCollection GetAll() {
			return this.mComponents;
		}



		public IName GetPrefix(int pPosition) {
			// pPosition is inclusive: GetPrefix(1) on a/b/c gives a/b, and GetPrefix(0) gives a,
			// so no empty prefix can be obtained.
			if ((pPosition >= this.mComponents.Count) || (pPosition < 0)) {
				return null;
			}

			string[] comps = new string[this.mComponents.Count];
			this.mComponents.CopyTo(comps, 0);
			StringCollection sc = new StringCollection();

			for (int i = 0; i <= pPosition; i++) {
				sc.Add(comps[i]);
			}

			return new CompositeName(sc);
		}



		public IName GetSuffix(int pPosition) {
			if ((pPosition >= this.mComponents.Count) || (pPosition < 0)) {
				return null;
			}

			string[] comps = new string[this.mComponents.Count];
			this.mComponents.CopyTo(comps, 0);
			StringCollection sc = new StringCollection();

			// Here pPosition is the first kept index: GetSuffix(1) on a/b/c gives b/c, which is
			// Size - pPosition components.
			for (int i = 0; i < this.mComponents.Count - pPosition; i++) {
				sc.Add(comps[i + pPosition]);
			}

			return new CompositeName(sc);
		}



		public bool IsEmpty {
			get {
				if ((this.mComponents == null) || (this.mComponents.Count <= 0)) {
					return true;
				}

				return false;
			}
		}



		public object Remove(int pPosition) {
			// This returns null past the end, and a negative position throws
			// ArgumentOutOfRangeException.
			if (pPosition >= this.mComponents.Count) {
				return null;
			}

			string item = this.mComponents[pPosition];
			this.mComponents.RemoveAt(pPosition);

			return item;
		}




		/// <summary>
		/// Components are joined with no leading or trailing delimiter, so an empty list and a
		/// single empty component both give "".
		/// </summary>
		public string ToString(StringCollection names) {
			if (names == null)
				return "";

			StringBuilder sb = new StringBuilder();
			string delim = "";
			foreach (string s in names) {
				sb.Append(delim).Append(s);
				delim = NAME_DELIMITER;
			}

			return sb.ToString();
		}




		public override string ToString() {
			return ToString(GetAll());
		}



		public int Size {
			get { return this.mComponents.Count; }
		}

		#endregion








		#region ICLONEBLE INTERFACE IMPLEMENTATION


		/// <summary>
		/// The components are copied into a new list, so changes to the clone's list don't reach
		/// this one.
		/// </summary>
		public object Clone() {
			
			// copy underlying string collection
			string[] comps = new string[this.mComponents.Count];
			this.mComponents.CopyTo(comps, 0);
			StringCollection sc = new StringCollection();
			sc.AddRange(comps);

			return new CompositeName(sc);
		}



		#endregion

	}
}
