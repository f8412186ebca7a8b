using System;
using System.Collections;
using System.Collections.Specialized;
using System.Management;
using Microsoft.Win32;

using System.Collections.Generic; 

using QuataTro.Automation;
using System.Windows.Forms;

namespace QuataTro.Util
{
	/// <summary>
	/// Keeps weak references to opened devices so that devices which are never released can be found.
	/// </summary>
	public class DeviceReferenceLeakChecker 
	{ 
		public DeviceReferenceLeakChecker()
		{ 
		} 

		/// <summary>
		/// Stays null when checking was off at type initialization, and every public method treats
		/// null as "feature off". When it is set, it is also the lock object for all access to the
		/// list.
		/// </summary>
		protected static ArrayList m_PreviouslyOpenedDeviceWeakReference = null; 

		 


		/// <summary>
		/// The enabled check runs once per process, here. A change to the adapters or to the
		/// registry value takes effect only after a restart.
		/// </summary>
		static DeviceReferenceLeakChecker()
		{ 
			if (DeviceReferenceLeakChecker.WeakRefDeviceCheckingEnabled)
			{ 
				m_PreviouslyOpenedDeviceWeakReference = new ArrayList(); 
			}
		} 


		public static bool WeakRefDeviceCheckingEnabled
		{ 
			get
			{ 
				// this is real code here.
				// It relies on knowing something about our corp. net address scheme 
				if (ProtectionSocketUtil.OnGEIntranet)
				{ 
					// on the corporate intranet, a checkbox in installed SW cannot reliably turn on or off this feature.
					// So we look at our own IpAddr, the same way the install wizard does, 
					// and check if it looks like the address of a deployed VPRO device, or a test lab device. 
					// Both would be "203.0.113." addresses
					// On a VPC, the IpAddress will be a random 192.x.x.x assigned by the Virtual PC client, 
					// because it also uses a NAT connection, like we would in the test lab and in the field. 
					// 
					try 
					{ 
						// Each adapter's IPAddress property may come back as a single string, a
						// string array or null, which is why the branches below exist.
						string queryStr = "select * from Win32_NetworkAdapterConfiguration where ipenabled = 'true'"; 
						using (ManagementObjectSearcher adapterobjSearcher = new ManagementObjectSearcher(queryStr)) 
						using (ManagementObjectCollection adapters = adapterobjSearcher.Get()) 
						foreach (ManagementObject moAdapter in adapters)
						{ 
							if (moAdapter != null)
							{ 
								StringCollection ipAddrs = new StringCollection(); 
								object ipAddrsProp = moAdapter["IPAddress"]; 
								if (ipAddrsProp != null)
								{ 
									if (ipAddrsProp is string)
									{ 
										ipAddrs.Add((string) ipAddrsProp); 
									} 
									else if (ipAddrsProp is string[])
									{ 
										ipAddrs.AddRange((string[]) ipAddrsProp);  
									} 
								}

								foreach (String crntAddr in ipAddrs)
								{ 
									// The first matching address on any adapter enables checking.
									// If nothing matches, or WMI throws, the registry check below
									// decides.
									if (crntAddr.StartsWith("203.0.113."))
									{	// That's one of my indicators that this is not a VPC. Ignore everything else. 
										return true; 
									}
								}
							} 

						} 
					} 
					catch 
					{ // no biggie 
					} 
				} 

				// if that didn't work, look for a registry flag on this computer
				RegistryKey thisProdKey = null;
				RegistryKey companyKey = null;
				  
				try 
				{ 
					// The key path comes from Application.CompanyName and Application.ProductName,
					// so it follows the running executable's assembly attributes.
					companyKey = Registry.LocalMachine.OpenSubKey("Software\\" + Application.CompanyName, false); 
					if (companyKey != null) 
					{
						thisProdKey = companyKey.OpenSubKey(Application.ProductName, false);
						if (thisProdKey != null)
						{ 
							string[] values = thisProdKey.GetValueNames();
							if (values != null)
							{ 
								foreach (String crntValName in values)
								{ 
									// Only the presence of a value named CheckDeviceLeaks counts,
									// matched case-insensitively; its data is never read.
									if (string.Compare(crntValName, "CheckDeviceLeaks", true) == 0)
									{ 
										return true; 
									} 
								} 
							} 
						} 
					} 
				} 
				catch 
				{ 
					// ignore it, this feature is not enabled, as far as I'm concerned
				} 
				finally 
				{ 
					// Both keys are closed here, including on the early return true.
					if (companyKey != null) 
						companyKey.Close();
					 
					if (thisProdKey != null)
						thisProdKey.Close();
				} 

				return false; 
			} 
		} 
		 


		public static void AddWeakReference(ISystemComponent dev)
		{ 
			if (m_PreviouslyOpenedDeviceWeakReference == null)
			{ 
				return; 
			}

			// add a weak reference to any device that we open here 
			// because this allows us to, much later, decide if consumer is leaking 
			// this reference. We want to become aware of these problems and fix them,
			// but at the same time, we don't want to keep around references to these
			// just to check for a memory leak at the time the program stopped using them. 
			// We only need to check them when necessary (production SW), not live refs.
			//
			lock (m_PreviouslyOpenedDeviceWeakReference)
			{ 
				// A WeakReference does not keep the device alive. Entries are never removed, so
				// the list grows by one per call, including for devices already collected.
				WeakReference crntWeakRef = new WeakReference(dev); 
				m_PreviouslyOpenedDeviceWeakReference.Add(crntWeakRef); 
			} 
		} 
		 


		/// <summary>
		/// Returns the previously opened devices that are still alive after a garbage collection,
		/// or null when leak checking is not enabled.
		/// </summary>
		/// <returns></returns>
		public static List<ISystemComponent> GetInMemoryComponents()
		{ 
			if (m_PreviouslyOpenedDeviceWeakReference != null)
			{ 
				// force collection to get rid of short-lived references to other objects 
				GC.Collect();
				// A full collection first clears the weak references of devices nothing still
				// holds, so IsAlive reports only devices that are still referenced.
				GC.WaitForPendingFinalizers();
				
				List<ISystemComponent> liveRefs = new List<ISystemComponent>(); 
				lock (m_PreviouslyOpenedDeviceWeakReference)
				{ 
					foreach (WeakReference crntWeakRef in m_PreviouslyOpenedDeviceWeakReference)
					{ 
						// test this object to see if it was collected 
						if (crntWeakRef.IsAlive)
						{ 
							// Target is read once into a local because the object can be collected
							// between the IsAlive check and this read; the null test covers that.
							ISystemComponent isc = crntWeakRef.Target as ISystemComponent; 
							if (isc != null)
							{ 
								liveRefs.Add(isc); 
							}
						}
					}
				} 
				return liveRefs;
			}
			// Null means checking is off. GetOpenDevices returns an empty array in that case
			// instead, so callers of each must handle a different result.
			return null;
		}



		/// <summary>
		/// Returns the names of the previously opened devices that are still alive after a
		/// garbage collection, or an empty array when leak checking is not enabled.
		/// </summary>
		/// <returns></returns>
		public static string[] GetOpenDevices()
		{ 
			if (m_PreviouslyOpenedDeviceWeakReference != null)
			{ 
				// force collection to get rid of short-lived references to other objects 
				GC.Collect();
				GC.WaitForPendingFinalizers();
				
				ArrayList liveRefs = new ArrayList(); 
				lock (m_PreviouslyOpenedDeviceWeakReference)
				{ 
					foreach (WeakReference crntWeakRef in m_PreviouslyOpenedDeviceWeakReference)
					{ 
						// test this object to see if it was collected 
						if (crntWeakRef.IsAlive)
						{ 
							ISystemComponent isc = (ISystemComponent) crntWeakRef.Target;
							if (isc != null)
							{ 
								liveRefs.Add(isc.Name); 
							}
						}
					}
				} 
				string[] retval = new string[liveRefs.Count]; 
				liveRefs.CopyTo(retval); 
				return retval; 

			}
			return new string[0];							 
		}  
	}

}
