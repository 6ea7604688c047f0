/*
 * Defines data types for client addresses, groups, application windows and streaming, along with
 * bags that store them and a background queue that runs delegates. Each bag finds items by
 * scanning its list for a key: group ID, browser group name, domain plus workstation id, or
 * application name with window text and handle. Most add methods replace a matching item instead
 * of adding a duplicate. Addresses and application entries are also read from, and written to,
 * compact text forms. Bag methods return 0 on success, or a negative code such as -80 when nothing
 * matches. AsyncDelegateQueue owns a worker thread that runs queued calls one at a time until
 * Dispose clears its running flag.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;

#endregion

namespace EvbeVel
{
	#region Groups
	/// <summary>
	/// Plain holder of a group's audio address, browser group name and property bag; all three stay
	/// null until set, and SYNEVELGroupBag.CCMGetBrowserGroupData matches on BrowserGroup.
	/// </summary>
	public class SYNEVELGroupData : IDisposable
	{
		private string m_strAudioAddress;
		private string m_strBrowserGroup;
		private SYNEVELPropertyBag m_BrowserProperties;

		public SYNEVELGroupData ()
		{
		}

		private void ReleaseResources ()
		{
		}

		public string AudioAddress
		{
			get	{return m_strAudioAddress;}
			set	{m_strAudioAddress = value;}
		}		

		public string BrowserGroup
		{
			get	{return m_strBrowserGroup;}
			set	{m_strBrowserGroup = value;}
		}

		public SYNEVELPropertyBag BrowserProperties
		{
			get { return m_BrowserProperties; }
			set { m_BrowserProperties = value; }
		}

		#region Disposing
		/// <summary>
		/// Standard dispose pattern; no finalizer is declared, so only Dispose() reaches this, and
		/// ReleaseResources has nothing to free.
		/// </summary>
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				ReleaseResources ();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	/// <summary>
	/// A group keyed only by its string ID: bag lookups compare m_sGroupID and ToString returns it,
	/// while every constructor creates an empty data object that callers fill in place.
	/// </summary>
	public class SYNEVELGroup : IDisposable
	{
		public SYNEVELGroupData m_synevelGroupData;
		public string m_sGroupID;

		/// <summary>
		/// The number is formatted in decimal, so new SYNEVELGroup(7) and new SYNEVELGroup("7")
		/// carry the same ID "7" and SYNEVELGroupBag treats them as the same group.
		/// </summary>
		public SYNEVELGroup (int a_GroupId)
		{
			m_sGroupID = string.Format ("{0}", a_GroupId);
			m_synevelGroupData = new SYNEVELGroupData ();
		}

		public SYNEVELGroup (string a_GroupId)
		{
			m_sGroupID = a_GroupId;
			m_synevelGroupData = new SYNEVELGroupData ();
		}

		/// <summary>
		/// Empty ID, used as a probe whose only meaningful content is the data filled in
		/// afterwards, as CCMGetBrowserGroupData does.
		/// </summary>
		public SYNEVELGroup ()
		{
			m_sGroupID = "";
			m_synevelGroupData = new SYNEVELGroupData ();
		}

		private void ReleaseResources ()
		{
		}

		public override string ToString ()
		{
			return m_sGroupID;
		}

		#region Disposing
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				ReleaseResources ();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	/// <summary>
	/// Untyped list of SYNEVELGroup objects, kept unique by m_sGroupID when filled through CCMAdd;
	/// the lookups cast each entry with as, so only SYNEVELGroup items should go into the public
	/// m_list directly.
	/// </summary>
	public class SYNEVELGroupBag : IDisposable
	{
		public ArrayList m_list;

		public SYNEVELGroupBag ()
		{
			m_list = new System.Collections.ArrayList ();
		}

		private void ReleaseResources ()
		{
		}

		/// <summary>
		/// Replacement removes the old entry first and then appends, so a replaced group moves to
		/// the end: with IDs "a","b","c", adding a new "a" leaves "b","c","a". Returns 0 in every
		/// case.
		/// </summary>
		public virtual int CCMAdd (SYNEVELGroup a_rrcGroup)
		{
			int ilIndex;
			ilIndex = CCGetItemIndex (a_rrcGroup);

			if (ilIndex != (-1))
				m_list.RemoveAt(ilIndex); // Remove old 

			m_list.Add (a_rrcGroup);

			return 0;
		}

		/// <summary>
		/// Looks the group up by ID through a throw-away probe group. On a match the caller's
		/// variable receives the stored data object itself, so changes made through it show in the
		/// bag; with no match it returns -80 and leaves the variable untouched.
		/// </summary>
		public int CCMGetGroupData (string a_sGroupID, ref SYNEVELGroupData a_rrcGroupData)
		{
			SYNEVELGroup rrcGroup = new SYNEVELGroup (a_sGroupID);
			int ilIndex = CCGetItemIndex (rrcGroup);

			if (ilIndex != -1)
			{
				a_rrcGroupData = (m_list [ilIndex] as SYNEVELGroup).m_synevelGroupData;
				return 0;
			}
			return -80;			
		}

		/// <summary>
		/// Same lookup keyed on the browser group name instead of the ID. A null name never
		/// matches, because groups whose BrowserGroup is null are skipped and a stored name never
		/// equals null.
		/// </summary>
		public int CCMGetBrowserGroupData (string a_sBrowserGroup, ref SYNEVELGroupData a_rrcGroupData)
		{
			int ilIndex;
			SYNEVELGroup rrcGroup = new SYNEVELGroup ();
			rrcGroup.m_synevelGroupData.BrowserGroup  = a_sBrowserGroup;
			ilIndex = CCGetBrowserItemIndex (rrcGroup);

			if (ilIndex != -1)
			{
				a_rrcGroupData = (m_list[ilIndex] as SYNEVELGroup).m_synevelGroupData;
				return 0;
			}
			return -80;			
		}

		/// <summary>
		/// Builds a new bag with every group except those whose ID is exactly "1", "2", "3" or "4".
		/// The group objects are shared, not copied, so edits through the result reach this bag
		/// too; an ID such as "01" is kept because the test is exact string equality.
		/// </summary>
		public SYNEVELGroupBag SYNEVELGetGroups()
		{
			SYNEVELGroup cGroup;
			IEnumerator enumerator;
			SYNEVELGroupBag rrcGroupBag = new SYNEVELGroupBag();

			enumerator = m_list.GetEnumerator();

			if (enumerator.MoveNext())
			{
				do
				{
					cGroup = enumerator.Current as SYNEVELGroup;

					if (!cGroup.m_sGroupID.Equals("1") &&
						!cGroup.m_sGroupID.Equals("2") &&
						!cGroup.m_sGroupID.Equals("3") &&
						!cGroup.m_sGroupID.Equals("4"))
					{
						rrcGroupBag.CCMAdd(cGroup);
					}
				}
				while (enumerator.MoveNext());
			}

			return rrcGroupBag;
		}

		/// <summary>
		/// Linear scan returning the position of the first group with the same ID, or -1; IndexOf
		/// finds the same object again since SYNEVELGroup keeps reference equality.
		/// </summary>
		private int CCGetItemIndex (SYNEVELGroup a_rrcGroup)
		{
			IEnumerator enumerator;
			enumerator = m_list.GetEnumerator ();
			if (enumerator.MoveNext ())
			{
				SYNEVELGroup cGroup;
				do
				{
					cGroup = enumerator.Current as SYNEVELGroup;
					if (cGroup.m_sGroupID.Equals (a_rrcGroup.m_sGroupID))
					{
						return m_list.IndexOf (cGroup);
					}
				}
				while (enumerator.MoveNext ());
			}
			return -1;
		}

		/// <summary>
		/// Returns -1 for a null probe; otherwise the first group whose non-null BrowserGroup
		/// equals the probe's, compared case-sensitively.
		/// </summary>
		private int CCGetBrowserItemIndex (SYNEVELGroup a_rrcGroup)
		{
			IEnumerator enumerator;
			if (a_rrcGroup == null)
				return -1;

			enumerator = m_list.GetEnumerator ();
			if (enumerator.MoveNext ())
			{
				do
				{
					SYNEVELGroup cGroup = enumerator.Current as SYNEVELGroup;

					if (cGroup.m_synevelGroupData.BrowserGroup != null &&
						cGroup.m_synevelGroupData.BrowserGroup.Equals(a_rrcGroup.m_synevelGroupData.BrowserGroup))
					{
						return m_list.IndexOf( cGroup );
					}
				}
				while (enumerator.MoveNext ());
			}

			return -1;
		}

		#region Disposing
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				ReleaseResources ();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	/// <summary>
	/// Hashtable with no members of its own.
	/// </summary>
	public class SYNEVELPropertyBag : Hashtable
	{
	}
	#endregion

	#region ClientInfo
	/// <summary>
	/// Serializable holder of a client's user, IP, computer and MAC strings; all are null until
	/// assigned.
	/// </summary>
	[Serializable]
	public class SYNEVELClientInfo : IDisposable
	{
		public SYNEVELClientInfo ()
		{
		}

		private void ReleaseResources ()
		{
		}

		#region Disposing
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				ReleaseResources ();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		public string m_strUserName;
		public string m_strIPAddress;
		public string m_strComputerName;
		public string m_strMACAddress;
	}
	#endregion

	#region ClientAddress
	/// <summary>
	/// Address of a client as a workstation id plus a domain string, with a text form "id:domain"
	/// that ToString writes and the string constructor reads back.
	/// </summary>
	[Serializable]
	public class SYNEVELClientAddress : IDisposable
	{
		#region Constructors
		/// <summary>
		/// Copy coonstructor. Creats a copy of the target client address.
		/// </summary>
		/// <param name="a_rrcSrcAddress">Copy to this.</param>
		public SYNEVELClientAddress (SYNEVELClientAddress a_rrcSrcAddress)
		{
			// m_pInfo is a reference type, so the copy shares the same SYNEVELClientInfo object
			// rather than duplicating it.
			m_cstrDomain = a_rrcSrcAddress.m_cstrDomain;
			m_lWsId = a_rrcSrcAddress.m_lWsId;
			m_pInfo = a_rrcSrcAddress.m_pInfo;
		}

		/// <summary>
		/// Parses "id:domain" with optional trailing semicolons: "12:sales;" is trimmed to
		/// "12:sales" and split into id 12 and domain "sales". "12" alone gives a null domain, and
		/// anything after a second ':' is ignored. A non-numeric or empty id makes Convert.ToInt32
		/// throw; a null argument leaves id 0 and domain null.
		/// </summary>
		public SYNEVELClientAddress (string a_lpcstrFrom)
		{
			if (a_lpcstrFrom != null)
			{
				a_lpcstrFrom = a_lpcstrFrom.TrimEnd (';');

				string[] parts = a_lpcstrFrom.Split (':');
				if (parts.Length > 0)
				{
					m_lWsId = Convert.ToInt32 (parts[0]);
				}
				if (parts.Length > 1)
				{
					m_cstrDomain = parts[1];
				}
			}
		}

		/// <summary>
		/// Constructor. Creats new client address using specified domain and ws id.
		/// </summary>
		/// <param name="a_lpcstrDomain">Domain coponent of the adress.</param>
		/// <param name="a_lWsId">Workstation id component of the address.</param>
		public SYNEVELClientAddress (string a_lpcstrDomain, int a_lWsId)
		{
			m_cstrDomain = a_lpcstrDomain;
			m_lWsId = a_lWsId;
		}

		/// <summary>
		/// Default constructor. Creates empty client address.
		/// </summary>
		public SYNEVELClientAddress()
		{
			// Only this constructor sets the domain to an empty string; comparisons use
			// string.Equals, so an address made here does not match one with a null domain.
			m_cstrDomain = "";
		}
		#endregion

		private void ReleaseResources ()
		{
		}

		#region Comparison
		/// <summary>
		/// Generic comparison function. Compares this object with other.
		/// </summary>
		/// <param name="a_Compare">Target object to comapre with this.</param>
		/// <returns>True: If objects are equal. False: Otherwise.</returns>
		public override bool Equals (Object a_Compare)
		{			
			// The exact type must match, so a MySYNEVELClientAddress never equals a plain
			// SYNEVELClientAddress, even with the same domain and id.
			if ((a_Compare != null) && (a_Compare.GetType().Equals (typeof (SYNEVELClientAddress))))
			{
				SYNEVELClientAddress cmObj = a_Compare as SYNEVELClientAddress;

				// Both workstation id and domain must match; string.Equals counts two null domains
				// as equal and compares case-sensitively.
				if((cmObj.m_lWsId == m_lWsId) && (string.Equals(cmObj.m_cstrDomain, m_cstrDomain)))
				{
					return true;
				}
				return false;					
			}
			return false;
		}
		#endregion

		#region ToString
		public override string ToString ()
		{
			// Same form the string constructor parses, e.g. id 12 and domain "sales" give
			// "12:sales"; a domain containing ':' would not read back whole.
			return string.Format ("{0}:{1}", m_lWsId, m_cstrDomain);
		}
		#endregion

		#region Disposing
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				ReleaseResources ();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Members
		public string m_cstrDomain;
		public int m_lWsId;
		/// <summary>
		/// Marked NonSerialized, so this reference comes back null after the address is serialized
		/// and read back.
		/// </summary>
		[NonSerialized]
		public SYNEVELClientInfo m_pInfo;
		#endregion
	}


	/// <summary>
	/// Address with an extra phone-system flag; the copy constructor leaves the flag false, so
	/// callers set it after copying.
	/// </summary>
	[Serializable]
	public class MySYNEVELClientAddress : SYNEVELClientAddress
	{
		#region Constructors
		/// <summary>
		/// Copy coonstructor. Creats a copy of the target client address.
		/// </summary>
		/// <param name="addr">Copy to this.</param>
		public MySYNEVELClientAddress(SYNEVELClientAddress addr):base(addr)
		{
		}

		#endregion

		#region Members
		public	bool	m_bPhoneSystemEnabled;
		#endregion
	}
	#endregion

	#region AddressBag
	/// <summary>
	/// Holds client addresses, kept unique by domain plus workstation id, and a separate group list
	/// that is appended to without de-duplication.
	/// </summary>
	public class SYNEVELAddressBag : IDisposable
	{
		public List<SYNEVELClientAddress> m_list;
		public List<SYNEVELGroup> m_GroupList;

		/// <summary>
		/// Set only to 0, here and in ReleaseResources.
		/// </summary>
		protected int m_Count;
		public SYNEVELAddressBag ()
		{
			m_Count = 0;
			// CCMInit is virtual and runs from the constructor, so an override runs before any
			// derived constructor body.
			CCMInit();
		}

		/// <summary>
		/// Copy coonstructor. Creates a copy of the target bag.
		/// </summary>
		/// <param name="a_rrcSrcAddress">Copy to this.</param>
		/// 
		public SYNEVELAddressBag(SYNEVELAddressBag a_rrcSrcAddress)
		{
			m_Count = 0;
			CCMInit();
			// Only addresses are copied, each as a fresh SYNEVELClientAddress; the source's group
			// list is not carried over, and a null source leaves the new bag empty since CCMAdd
			// returns -41.
			CCMAdd(a_rrcSrcAddress);
		}

		/// <summary>
		/// Clears only the address list; groups stay.
		/// </summary>
		private void ReleaseResources ()
		{
			m_list.Clear ();
			m_Count = 0;
		}

		#region Add Methods
		/// <summary>
		/// Groups are appended as given, so the same ID can appear more than once.
		/// </summary>
		public virtual int CCMAdd(SYNEVELGroup a_rrcGroup)
		{
			m_GroupList.Add(a_rrcGroup);
			return 0;
		}

		/// <summary>
		/// Parses through the SYNEVELClientAddress string constructor, so a bad id throws before
		/// anything is added. A joined string such as "1:a;2:b" is not split into entries:
		/// splitting on ':' gives id 1 and domain "a;2".
		/// </summary>
		public virtual int CCMAdd(string a_lpcstrFrom)
		{					
			SYNEVELClientAddress clientaddress = new SYNEVELClientAddress(a_lpcstrFrom);
			CCMAdd(clientaddress);
			return 0;
		}

		/// <summary>
		/// Adds new client address to the currect SYNEVELAddressBag.
		/// </summary>
		/// <param name="a_lpcstrDomain">Domain component of address.</param>
		/// <param name="a_lWsId">Workstation ID component of address.</param>
		/// <returns></returns>
		public virtual int CCMAdd (string a_lpcstrDomain, int a_lWsId)
		{
			SYNEVELClientAddress clientaddress = new SYNEVELClientAddress(a_lpcstrDomain, a_lWsId);
			CCMAdd(clientaddress);
			return 0;
		}
		/// <summary>
		/// Copies each source address through the single-address CCMAdd and stops at the first
		/// nonzero code. The count is read once up front, so passing the bag itself replaces each
		/// entry with a copy of itself and adds nothing.
		/// </summary>
		public virtual int CCMAdd (SYNEVELAddressBag a_rrcSrcAddressBag)
		{
			if (a_rrcSrcAddressBag == null)
			{
				return -41;
			}
			else
			{					
				int ilCount = a_rrcSrcAddressBag.m_list.Count;
				int ilError;
				for(int i = 0; i < ilCount; i++)
				{
					ilError =  CCMAdd(a_rrcSrcAddressBag.m_list[i]);
					if (0 != ilError)
					{
						return ilError;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Adds new client address to the currect SYNEVELAddressBag.
		/// </summary>
		/// <param name="a_rrcSrcAddress">Client address to add.</param>
		/// <returns></returns>
		public virtual int CCMAdd (SYNEVELClientAddress a_rrcSrcAddress)
		{
			// The stored item is a new base-type copy, so a MySYNEVELClientAddress loses its
			// phone-system flag here, and later changes to the argument do not reach the bag. A
			// null argument throws in the copy constructor.
			SYNEVELClientAddress clientaddress = new SYNEVELClientAddress(a_rrcSrcAddress);
			int index = CCGetItemIndex(clientaddress);
			// Unlike SYNEVELGroupBag.CCMAdd, a match is overwritten at its current position, so
			// list order is kept.
			if (index != (-1))
			{					
				// Replace old item with new one!
				m_list [index] = clientaddress;
			}
			else
			{
				m_list.Add(clientaddress);
			}
			return 0;
		}
		#endregion

		/// <summary>
		/// Wraps the ID in a new SYNEVELGroup and appends it through CCMAdd(SYNEVELGroup).
		/// </summary>
		public virtual int CCMAddGroup (string a_lGroupId)
		{
			SYNEVELGroup obj = new SYNEVELGroup(a_lGroupId);
			CCMAdd(obj);
			return 0;
		}

		#region Remove Methods
		/// <summary>
		/// The removal code is dropped, so this returns 0 even when no address matched.
		/// </summary>
		public virtual int CCMRemove (string a_lpcstrDomain, int a_lWsId)
		{
			SYNEVELClientAddress clientaddress = new SYNEVELClientAddress(a_lpcstrDomain, a_lWsId);
			CCMRemove(clientaddress);
			return 0;
		}

		/// <summary>
		/// Returns -80 when no address with the same domain and id is present; only the first match
		/// is removed, which is the only one when every add went through CCMAdd.
		/// </summary>
		public virtual int CCMRemove (SYNEVELClientAddress a_rrcSrcAddress)
		{
			int index = CCGetItemIndex(a_rrcSrcAddress);
			if (index == (-1))
			{
				return -80;
			}
			m_list.RemoveAt(index);
			return 0;
		}
		#endregion

		/// <summary>
		/// Clears addresses only; m_GroupList is left as is.
		/// </summary>
		public virtual int CCMClear ()
		{
			m_list.Clear();
			return 0;
		}

		#region ToString
		/// <summary>
		/// Starts from an empty string, so the result is just the joined addresses, e.g. "3:a;7:b",
		/// or "" for an empty bag.
		/// </summary>
		public virtual string CCMToString ()
		{
			string str = "";
			CCMToString(ref str);
			return str;
		}

		/// <summary>
		/// Appends to whatever the caller's string already holds: with "x" passed in and entries
		/// (3,"a") and (7,"b"), the result is "x3:a;7:b". The first entry has no separator and each
		/// later one is preceded by ';'; an empty list leaves the string unchanged.
		/// </summary>
		public virtual int CCMToString (ref string ar_rcstrString)
		{
			IEnumerator enumerator = m_list.GetEnumerator();
			if (enumerator.MoveNext())
			{
				SYNEVELClientAddress obj = enumerator.Current as SYNEVELClientAddress;	
				ar_rcstrString = string.Format("{0}{1}:{2}",ar_rcstrString,obj.m_lWsId,obj.m_cstrDomain);
			}

			if (enumerator.MoveNext())
			{
				do
				{
					ar_rcstrString = string.Format("{0};",ar_rcstrString);
					SYNEVELClientAddress obj = enumerator.Current as SYNEVELClientAddress;	
					ar_rcstrString = string.Format("{0}{1}:{2}",ar_rcstrString,obj.m_lWsId,obj.m_cstrDomain);
				}
				while(enumerator.MoveNext());
			}
			return 0;
		}

		/// <summary>
		/// Same joining for group IDs: "x" with groups "1" and "5" becomes "x1;5".
		/// </summary>
		public virtual int CCMToStringGrp(ref string ar_rcstrString)
		{
			IEnumerator enumerator = m_GroupList.GetEnumerator();
			if (enumerator.MoveNext())
			{
				SYNEVELGroup obj = enumerator.Current as SYNEVELGroup;	
				ar_rcstrString = string.Format("{0}{1}",ar_rcstrString,obj.m_sGroupID);
			}

			if (enumerator.MoveNext())
			{
				do
				{
					SYNEVELGroup obj =  enumerator.Current as SYNEVELGroup;	
					ar_rcstrString = string.Format("{0};{1}",ar_rcstrString,obj.m_sGroupID);
				}
				while(enumerator.MoveNext());
			}
			return 0;
		}
		#endregion

		#region Init
		/// <summary>
		/// Must run before any add or lookup, since every other method uses both lists without a
		/// null check.
		/// </summary>
		protected virtual int CCMInit ()
		{
			m_list=new System.Collections.Generic.List<SYNEVELClientAddress>();
			m_GroupList = new System.Collections.Generic.List<SYNEVELGroup>();
			return 0;
		}
		#endregion

		#region List methods
		/// <summary>
		/// Matches on domain and id only, the same rule as SYNEVELClientAddress.Equals. IndexOf
		/// then searches again with Equals, which for the base-type copies stored by CCMAdd lands
		/// on the same position.
		/// </summary>
		protected virtual int CCGetItemIndex (SYNEVELClientAddress a_cmClientAddress)
		{
			IEnumerator enumerator;
			enumerator = m_list.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					SYNEVELClientAddress  cmObj = enumerator.Current as SYNEVELClientAddress;

					// The match is on domain and workstation id.
					if((string.Equals(cmObj.m_cstrDomain, a_cmClientAddress.m_cstrDomain)) && (cmObj.m_lWsId == a_cmClientAddress.m_lWsId))
					{
						return m_list.IndexOf(cmObj);
					}
				}
				while (enumerator.MoveNext());
			}
			return -1;
		}


		/// <summary>
		/// The string == operator compares contents; returns the position of the first matching
		/// group, or -1.
		/// </summary>
		protected virtual int CCGetIGroupIndex (string a_lpcstrGroup)
		{
			IEnumerator enumerator;
			enumerator = m_GroupList.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					SYNEVELGroup cmObj = enumerator.Current as SYNEVELGroup;
					if(cmObj.m_sGroupID == a_lpcstrGroup)
					{
						return m_GroupList.IndexOf(cmObj);
					}	
				}
				while (enumerator.MoveNext());
			}
			return -1;
		}
		#endregion

		#region Disposing
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				ReleaseResources ();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

	}
	#endregion

	#region ClientState
	public class SYNEVELClientState
	{
		public SYNEVELClientState()
		{
		}
	}
	#endregion

	#region ApplicationInfo
	/// <summary>
	/// Describes an application window by name, window text, handle string, process id and the raw
	/// text it was parsed from.
	/// </summary>
	[Serializable]
	public class SYNEVELApplicationInfo : IDisposable
	{
		public SYNEVELApplicationInfo(string a_strAppname, string a_strWindowText, string a_strHandle)
		{
			m_strApplicationName = a_strAppname;
			m_strWindowText = a_strWindowText;
			m_strWindowHandle = a_strHandle;
		}

		/// <summary>
		/// Expects windowText + "¤|¤" + appName + "#|#" + handle + "&amp;|&amp;" + pid. For example
		/// "Doc¤|¤app#|#100&amp;|&amp;42" gives window text "Doc", name "app", handle "100", PID
		/// 42, and m_strName set to the whole input. Without the first two separators the name is
		/// the whole input and the other fields stay unset, so ToString returns null.
		/// </summary>
		public SYNEVELApplicationInfo (string a_strSource)
		{
			m_strApplicationName = a_strSource;
			// A null source throws at the first IndexOf and is swallowed here, leaving every field
			// null or zero.
			try
			{
				const string argumentSeperator = "¤|¤";
				const string handleSeperator = "#|#";
				const string pidSeperator = "&|&";
				string afterWindowText = null;
				
				int seperatorStartPos = a_strSource.IndexOf(argumentSeperator);
				int handleSeperatorStartPos = a_strSource.IndexOf(handleSeperator);
				int pidSeperatorStartPos = a_strSource.IndexOf(pidSeperator);

				if (seperatorStartPos != -1 && handleSeperatorStartPos != -1)
				{
                    afterWindowText = a_strSource.Substring(argumentSeperator.Length + seperatorStartPos);
					int nameSeperatorStartPos = afterWindowText.IndexOf(handleSeperator);
					int removalLenght = afterWindowText.Length - nameSeperatorStartPos;
					m_strApplicationName = afterWindowText.Remove(nameSeperatorStartPos, removalLenght);
					// If the PID separator is missing, its position is -1, the length goes
					// negative and Substring throws. The catch then leaves the name set on the
					// line above, with handle, text, PID and m_strName unset. A non-numeric PID
					// also throws, but only after handle and text are set.
					m_strWindowHandle = a_strSource.Substring( handleSeperator.Length + handleSeperatorStartPos, pidSeperatorStartPos-handleSeperatorStartPos-handleSeperator.Length );
					m_strWindowText = a_strSource.Remove( seperatorStartPos, a_strSource.Length - seperatorStartPos );
					m_iPID = Convert.ToInt32( a_strSource.Substring( pidSeperator.Length + pidSeperatorStartPos ) );
					m_strName = a_strSource;
                    return;
                }
			}
			catch (Exception)
			{
			}
		}

		public SYNEVELApplicationInfo ()
		{
		}

		private void ReleaseResources()
		{
		}

		/// <summary>
		/// Returns the raw parsed text, which is null unless the string constructor found all three
		/// separators and read the PID.
		/// </summary>
		public override string ToString()
		{
			return m_strName;
		}

		#region Disposing
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				ReleaseResources ();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		public string m_strApplicationName;
		public string m_strWindowText;
		public string m_strWindowHandle;
		public string m_strName;
		public int m_iPID;
	}

	/// <summary>
	/// Untyped list of application entries, kept unique by name, window text and handle together;
	/// lookups return the first match or null.
	/// </summary>
	public class SYNEVELApplicationInfoBag
	{
		public SYNEVELApplicationInfoBag()
		{
			CCMInit();
		}

		/// <summary>
		/// Returns 0 in every case; the parsed entry replaces one with the same three fields.
		/// </summary>
		public int CCMAdd(string a_lpcstrFrom)
		{
			SYNEVELApplicationInfo synevelAppInfo = new SYNEVELApplicationInfo(a_lpcstrFrom);
			CCMAdd(synevelAppInfo);

			return 0;
		}

		public int CCMAdd(SYNEVELApplicationInfo a_cAppInfo)
		{
			// A match is overwritten in place, so list order is kept.
			int	index = CCGetItemIndex(a_cAppInfo);
			if (index != (-1))
			{					
				// Replace old item with new one!
				m_list[index] = a_cAppInfo;
			}
			else
			{
				m_list.Add (a_cAppInfo);
			}
			return 0;
		}

		/// <summary>
		/// Parses the text the same way as CCMAdd(string) and removes the entry with the same name,
		/// window text and handle; the result is dropped, so 0 is returned even when nothing
		/// matched.
		/// </summary>
		public int CCMRemove(string a_lpcstrFrom)
		{
			SYNEVELApplicationInfo	synevelAppInfo = new SYNEVELApplicationInfo(a_lpcstrFrom);
			CCMRemove(synevelAppInfo);
			return 0;
		}

		/// <summary>
		/// Returns -80 when no entry matches on all three fields.
		/// </summary>
		public int CCMRemove(SYNEVELApplicationInfo a_cAppInfo)
		{
			int index = CCGetItemIndex(a_cAppInfo);
			if (index == (-1))
			{
				return -80;
			}
			
			m_list.RemoveAt(index);

			return 0;
		}

		/// <summary>
		/// Case-sensitive match on application name; with entries for several windows of one
		/// application, only the earliest is returned.
		/// </summary>
		public SYNEVELApplicationInfo CCMGetItemByAppName(string a_lpcstrAppName)
		{
			IEnumerator enumerator = m_list.GetEnumerator();
			if (enumerator.MoveNext())
			{
				SYNEVELApplicationInfo appInfoObj;
				do
				{
					appInfoObj = enumerator.Current as SYNEVELApplicationInfo;
					if(appInfoObj.m_strApplicationName.Equals(a_lpcstrAppName))
					{						
						return appInfoObj;
					}
				}
				while (enumerator.MoveNext());
			}

			return null;
		}

		/// <summary>
		/// Entries with a null window text are skipped, so asking for null returns null rather than
		/// such an entry.
		/// </summary>
		public SYNEVELApplicationInfo CCMGetItemByWindowText(string a_lpcstrWindowText)
		{
			IEnumerator enumerator = m_list.GetEnumerator();
			if (enumerator.MoveNext())
			{
				SYNEVELApplicationInfo appInfoObj;
				do
				{
					appInfoObj = enumerator.Current as SYNEVELApplicationInfo;
					if(appInfoObj.m_strWindowText != null && appInfoObj.m_strWindowText.Equals(a_lpcstrWindowText))
					{						
						return appInfoObj;
					}
				}
				while (enumerator.MoveNext());
			}

			return null;
		}

		public SYNEVELApplicationInfo CCMGetItemByWindowHandle(string a_lpcstrWindowHandle)
		{
			IEnumerator enumerator = m_list.GetEnumerator();
			if (enumerator.MoveNext())
			{
				SYNEVELApplicationInfo appInfoObj;
				do
				{
					appInfoObj = enumerator.Current as SYNEVELApplicationInfo;
					if(appInfoObj.m_strWindowHandle != null && appInfoObj.m_strWindowHandle.Equals(a_lpcstrWindowHandle))
					{						
						return appInfoObj;
					}
				}
				while (enumerator.MoveNext());
			}

			return null;
		}

		/// <summary>
		/// Position of the first entry equal on all three fields, or -1; used both by add, to
		/// replace, and by remove.
		/// </summary>
		private int CCGetItemIndex(SYNEVELApplicationInfo a_cAppInfo)
		{
			IEnumerator enumerator;
			enumerator = m_list.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					SYNEVELApplicationInfo  appInfoObj = enumerator.Current as SYNEVELApplicationInfo;
					// All three fields must match. Items built from text without separators have a
					// null window text and handle, which match only another null.
					if(appInfoObj.m_strApplicationName.Equals(a_cAppInfo.m_strApplicationName) &&
						string.Equals(appInfoObj.m_strWindowText, a_cAppInfo.m_strWindowText) &&
						string.Equals(appInfoObj.m_strWindowHandle, a_cAppInfo.m_strWindowHandle))
					{
						return m_list.IndexOf(appInfoObj);
					}
				}
				while (enumerator.MoveNext());
			}
			return -1;
		}

		private int	CCMInit()
		{
			m_list = new ArrayList();
			return 0;
		}

		public ArrayList m_list;
	}
	#endregion

	#region ScreenData
	/// <summary>
	/// Fields only; m_Data can hold a boxed value of any struct type.
	/// </summary>
	public class SYNEVELScreenData
	{
		public SYNEVELScreenData()
		{}
		
		public Bitmap m_pBitmap;
		public ValueType m_Data;
		public int m_lDataLenght;
		public int m_Height;
		public int m_Width;
		public int m_PitsPerPixel;

	}
	#endregion

	#region StreamerProperties
	/// <summary>
	/// These enum values are the keys inside the StreamerServer hashtables.
	/// </summary>
	public class Streamer
	{
		public enum Properties
		{
			Id,
			Source,
			File,
			Size
		}
	}

	/// <summary>
	/// Describes one streaming server as hashtables, one for the server and one per stream and per
	/// file, each keyed by Streamer.Properties values, plus the list of source names.
	/// </summary>
	[Serializable()]
	public class StreamerServer
	{
		public Hashtable Server;		// Server properties	
		public Hashtable[] Streams;		// Stream properties
		public Hashtable[] Files;		// File properties
		public string[] Sources;		// Available stream sources
		
		public Hashtable GetStreamByProperty(Streamer.Properties a_Type, Object a_Value)
		{
			return GetByProperty(Streams, a_Type, a_Value);
		}
		
		public Hashtable GetFileByProperty(Streamer.Properties a_Type, Object a_Value)
		{
			return GetByProperty(Files, a_Type, a_Value);
		}
		
		/// <summary>
		/// Returns the first table whose entry under a_Type equals a_Value, or null. The key is the
		/// boxed enum, so tables keyed by plain ints do not match. Each table must hold the key,
		/// since a missing key yields null and the Equals call on it throws. Equality uses the
		/// stored value's Equals, so a boxed int 5 does not equal a long 5.
		/// </summary>
		private Hashtable GetByProperty(Hashtable[] a_Tables, Streamer.Properties a_Type, Object a_Value)
		{
			int ilIndex;
			int ilCount;
			
			ilCount = a_Tables.Length;

			for(ilIndex = 0; ilIndex < ilCount; ilIndex++)
			{
				if (a_Tables[ilIndex][a_Type].Equals(a_Value))
				{
					return a_Tables[ilIndex];
				}
			}

			return null;
		}
	}
	#endregion
	
	#region Stream File
	[Serializable]
	public class SYNEVELStreamFile
	{
		public string	szFilename;
		public string	szfileSize;

		public override string ToString()
		{
			return String.Format("{0} : {1}", szFilename, szfileSize);
		}
	}
	#endregion

	#region Stream Status
	[Serializable]
	public class SYNEVELStreamStatus
	{
		public string	szId;
		public string	szSource;
		public string	szFile;
		public int		n;

		public override string ToString()
		{
			return String.Format("{0}:{1}:{2}", szId, szSource, szFile);
		}
	}
	#endregion

	#region Stream Server
	/// <summary>
	/// Orders servers by name with string.CompareTo, which is culture-sensitive; any other type,
	/// including a subclass, throws ArgumentException, and a null argument throws at GetType.
	/// </summary>
	[Serializable]
	public class SYNEVELStreamServer : IComparable
	{
		public String					name;
		public String[]					availableSources;
		public bool						isAlive;

		public virtual int CompareTo(Object obj)
		{
			if (obj.GetType() == typeof(SYNEVELStreamServer))
			{
				SYNEVELStreamServer server = obj as SYNEVELStreamServer;
				return this.name.CompareTo(server.name);
			}
			else
				throw new ArgumentException("object is not a SYNEVELStreamServer");
		}

		public override string ToString()
		{
			return name;
		}
	}
	#endregion

	#region StreamingSetupInfo
	[Serializable]
	public class SYNEVELStreamSetupInfo
	{
		/// <summary>
		/// Starts with empty strings and an empty sorted list so callers can use them without null
		/// checks.
		/// </summary>
		public SYNEVELStreamSetupInfo()
		{
			source = "";
			file = "";
			prefsList = new SortedList();
		}
		public string	source;
		public string	file;
		public SortedList 	prefsList;
	}
	#endregion

	#region Application List
	/// <summary>
	/// Sorted by key, so positions follow key order rather than insertion order.
	/// </summary>
	[Serializable]
	public class SYNEVELApplicationList : SortedList
	{ 
		/// <summary>
		/// Key at a sorted position, read as the application name; a non-string key gives null.
		/// </summary>
		public string get_AppName(int index) { return GetKey(index) as string; } 

		/// <summary>
		/// IndexerName makes this indexer appear as AppTitle to other .NET languages; it returns
		/// the value at the position, or null if that value is not a string.
		/// </summary>
		[IndexerName("AppTitle")]
		public string this[int index] { get { return GetByIndex(index) as string; } }
	}
	#endregion

	#region Connection Event
	public enum ConnectionStatus
	{
		Disconnected,
		Connected
	}

	/// <summary>
	/// Carries a connected or disconnected status; the delegate type for the event is nested in
	/// this class.
	/// </summary>
	public class ConnectionEventArgs : System.EventArgs
	{
		private ConnectionStatus connectionStatus;

		public ConnectionEventArgs(ConnectionStatus status)
		{
			connectionStatus = status;
		}

		public ConnectionStatus ConnectionStatus
		{
			get
			{
				return connectionStatus;
			}
		}

		public delegate void ConnectionEventDelegate(Object sender, ConnectionEventArgs e);
	}	
	#endregion

	#region Window
	/// <summary>
	/// Holds one picture of any type; nothing is released on dispose.
	/// </summary>
	public class SYNEVELWindow : IDisposable
	{
		public SYNEVELWindow()
		{
		}

		private void	ReleaseResources()
		{
		}

		public Object Picture
		{
			get {return m_cPicture;}
			set {m_cPicture = value;}
		}

		#region Disposing
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				ReleaseResources ();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		private Object m_cPicture;
	}
	#endregion

	#region AsyncDelegateQueue
	/// <summary>
	/// Runs queued delegate calls one at a time on a background thread, in list order, with
	/// QueueOnTop putting a call in front. One lock guards the list and the thread reference. An
	/// AutoResetEvent wakes the thread, which also polls every 50 ms. After Dispose the thread
	/// stops at its next check, and remaining calls are not run.
	/// </summary>
	public class AsyncDelegateQueue : IDisposable
	{
		#region Construction

		public AsyncDelegateQueue(string name)
		{
			// The lock object is a string of the current tick count; every method locks on this
			// same instance.
			queueSync = (DateTime.Now.Ticks).ToString();
			queueName = name;
			threadPriority = ThreadPriority.Normal;
			Interlocked.Exchange(ref resetting, 0); // false			
			callQueue = new List<QueueItem>();
			queueEvent = new AutoResetEvent(false);
			// Set before StartThread because the thread procedure returns at once if it reads
			// false.
			Interlocked.Exchange(ref firingRunning, 1); // True
			StartThread();
		}

		#endregion

		#region Properties

		public ThreadPriority Priority
		{
			get { return threadPriority; }
			// Applies at once to a live thread, and a thread started later by StartThread also
			// takes this value; errors from setting it are ignored.
			set 
			{ 
				threadPriority = value; 
				try
				{
					if (FiringRunning == true)
					{
						if (firingThread != null)
						{
							firingThread.Priority = threadPriority;
						}
					}
				}
				catch(Exception)
				{
				}
			}
		}

		public string Name
		{
			get { return queueName; }
			// A null name gives the thread the name "AsyncDelegateQueue"; any error from renaming
			// the live thread is ignored, in which case only queueName changes.
			set 
			{ 
				queueName = value; 
				try
				{
					if ((FiringRunning == true) && (firingThread != null))
					{
						firingThread.Name = (queueName == null) ? "AsyncDelegateQueue" : queueName;
					}
				}
				catch(Exception)
				{
				}
			}			
		}

		/// <summary>
		/// Interlocked read and write of the int flag; CompareExchange with 0 and 0 reads it
		/// atomically without changing it.
		/// </summary>
		private bool FiringRunning
		{
			set { Interlocked.Exchange(ref firingRunning, (value == false) ? 0 : 1); }
			get
			{
				if (Interlocked.CompareExchange(ref firingRunning, 0, 0) == 0)
				{
					return(false);
				}
				else
				{
					return(true);
				}
			}
		}

		/// <summary>
		/// Atomic flag with the same read pattern as FiringRunning; the constructor starts it
		/// false.
		/// </summary>
		public bool Resetting
		{
			set { Interlocked.Exchange(ref resetting, (value == false) ? 0 : 1); }
			get
			{
				if (Interlocked.CompareExchange(ref resetting, 0, 0) == 0)
				{return(false);}
				else
				{return(true);}
			}
		}
		#endregion

		#region Public functions

		/// <summary>
		/// Appends under the lock and signals the worker. StartThread first restarts the worker if
		/// it has ended, and Monitor is re-entrant, so its nested lock does not block. After
		/// Dispose the restarted thread sees the cleared flag and returns, so the item stays queued
		/// and is not run.
		/// </summary>
		public void Queue(QueueItem item)
		{
			Monitor.Enter(queueSync);
			try 
			{
				StartThread();
				callQueue.Add(item);
				queueEvent.Set();
			}
			finally
			{
				Monitor.Exit(queueSync);
			}
		}

		/// <summary>
		/// With no extra arguments, args is an empty array, which DynamicInvoke accepts for a
		/// parameterless delegate.
		/// </summary>
		public void Queue(MulticastDelegate del, params object[] args)
		{
			QueueItem item;
			item._del = del;
			item._args = args;
			Queue(item);
		}

		/// <summary>
		/// Inserting at index 0 makes several top calls run in reverse order: queuing A then B on
		/// top runs B, then A, before older items.
		/// </summary>
		public void QueueOnTop(QueueItem item)
		{
			Monitor.Enter(queueSync);
			try 
			{
				StartThread();
				callQueue.Insert(0, item);
				queueEvent.Set();
			}
			finally
			{
				Monitor.Exit(queueSync);
			}
		}

		public void QueueOnTop(MulticastDelegate del, params object[] args)
		{
			QueueItem item;
			item._del = del;
			item._args = args;
			QueueOnTop(item);
		}

		#endregion

		#region Auxilliary functions

		/// <summary>
		/// Starts a new worker only when none exists or the last one has ended; the lock keeps two
		/// callers from both starting one, so at most one thread from here is alive at a time.
		/// </summary>
		private void StartThread()
		{
			Monitor.Enter(queueSync);
			try 
			{
				if ((firingThread == null) || (firingThread.IsAlive == false))
				{
					firingThread = new Thread(new ThreadStart(FiringThreadProc));

					firingThread.Name = (queueName == null) ? "AsyncDelegateQueue" : queueName;
					firingThread.Priority = threadPriority;
					firingThread.Start();
				}
			}
			finally
			{
				Monitor.Exit(queueSync);
			}
		}

		private bool CallsInQueue()
		{
			Monitor.Enter(queueSync);
			try 
			{
				return(callQueue.Count > 0);
			}
			finally
			{
				Monitor.Exit(queueSync);
			}
		}

		/// <summary>
		/// Takes the first item under the lock but invokes it after releasing the lock, so a
		/// delegate can queue more calls without deadlock. An item taken after Dispose cleared the
		/// running flag is dropped unrun. Any exception, which DynamicInvoke wraps in
		/// TargetInvocationException, is written to the console and draining goes on.
		/// </summary>
		private void FireNextCall()
		{
			bool result = false;
			// fire the topmost call from the queue
			QueueItem item = new QueueItem();
			Monitor.Enter(queueSync);
			try 
			{
				if (CallsInQueue() == true)
				{
					item = callQueue[0];
					callQueue.RemoveAt(0);
					result = true;
				}
			}
			finally
			{
				Monitor.Exit(queueSync);
			}
			try
			{
				if ((result == true) && (FiringRunning == true))
				{
					if (item._del != null)
					{
						item._del.DynamicInvoke(item._args);
					}
				}
			}
			catch(Exception ex) // catch ALL
			{
				Console.WriteLine (ex.ToString());
			}
		}

		/// <summary>
		/// Waits up to 50 ms for a signal, then drains the list until empty; the timeout lets an
		/// idle loop see a cleared running flag within about 50 ms. A call queued during draining
		/// leaves the event set, so the next wait returns at once and the call is not missed.
		/// </summary>
		private void FiringThreadProc()
		{
			if (FiringRunning == true)
			{
				do
				{
					if (queueEvent.WaitOne(50,false) == true)
					{
						if (CallsInQueue() == true)
						{
							// there are calls in the queue
							do
							{
								FireNextCall();
							}
							while (CallsInQueue() == true);
						}  // if
					}  // if
				}
				while(FiringRunning==true);
			}
		}

		#endregion

		#region Disposing
		/// <summary>
		/// Both branches only clear the running flag; the worker finishes the call in progress and
		/// exits on its next check, while the event and queued items are left as they are.
		/// </summary>
		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose (bool isDisposing)
		{
			if(isDisposing)
			{
				Interlocked.Exchange(ref firingRunning, 0);	// false
			}
			else
			{
				Interlocked.Exchange(ref firingRunning, 0);	// false
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Variables

		private int resetting;
		private int firingRunning;
		private Thread firingThread;
		private ThreadPriority threadPriority;
		private object queueSync;
		private AutoResetEvent queueEvent;
		private string queueName;
		private List<QueueItem> callQueue;

		#endregion

		#region Queue Item struct

		/// <summary>
		/// Pairs a delegate with its argument array for DynamicInvoke; a default item has a null
		/// delegate and is skipped when fired.
		/// </summary>
		public struct QueueItem
		{
			public MulticastDelegate _del;
			public object[] _args;

			public QueueItem(MulticastDelegate del, object[] args)
			{
				_del = del;
				_args = args;
            }
		}
		#endregion
    }
    #endregion
    #region ExtFloatStream
	/// <summary>
	/// Per-stream float data and metadata; data holds raw pointers the garbage collector does not
	/// track, so the memory they address must stay valid for as long as they are read.
	/// </summary>
	public unsafe class ExtFloatStream
	{
		public int streamID;
		public unsafe float*[] data;
		public bool energycalculated;
		public float energy;
		public int timestamp;
		public int ms;
		public float creationtime;
		public int frames;
		public int samplespersec;
		public int channels;

	}
    #endregion
}
