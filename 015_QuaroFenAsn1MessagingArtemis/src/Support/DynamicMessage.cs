using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaroFen;
using org.bn;
using org.bn.attributes;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
	/// <summary>
	///     Represents a message constructed from the current Asn1 class definition and assembly.
	/// </summary>
	public class DynamicMessage
	{
		private Payload m_CurrentMessage;
		private object m_CurrentObject;
		private bool m_ExpansionModuleMessage;
		private ModuleI2CAddress.EnumType m_I2CAddress;
		private NodeID.EnumType m_To;
		private NodeID.EnumType m_From;
		private NodeID.EnumType m_ReplyTo;

		/// <summary>
		///     Creates a new instance of the <see cref="DynamicMessage" /> class.
		/// </summary>
		public DynamicMessage()
		{
			Reset();
		}

		/// <summary>
		///     Gets the current message.
		/// </summary>
		public Payload CurrentMessage
		{
			get { return m_CurrentMessage; }
		}

		/// <summary>
		///     Gets or sets the destination node identifier.
		/// </summary>
		public NodeID.EnumType To
		{
			get { return m_To; }
			set { m_To = value; }
		}

		/// <summary>
		///     Gets or sets the source node identifier.
		/// </summary>
		public NodeID.EnumType From
		{
			get { return m_From; }
			set { m_From = value; }
		}

		/// <summary>
		///     Gets or sets the node to reply to.
		/// </summary>
		public NodeID.EnumType ReplyTo
		{
			get { return m_ReplyTo; }
			set { m_ReplyTo = value; }
		}

		/// <summary>
		///     Indicates whether or not this message is for an expansion module.
		/// </summary>
		public bool ExpansionModuleMessage
		{
			get { return m_ExpansionModuleMessage; }
			set { m_ExpansionModuleMessage = value; }
		}

		/// <summary>
		///     The I2C address of the destination expansion module.
		/// </summary>
		public ModuleI2CAddress.EnumType ModuleI2CAddress
		{
			get { return m_I2CAddress; }
			set { m_I2CAddress = value; }
		}

		/// <summary>
		///     Adds the next property with the specified name to the current message. That property becomes the current message of
		///     this instance.
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		/// <returns>True if the property was found and added. False otherwise.</returns>
		public bool AddNext(string propertyName)
		{
			Guard.Against<ArgumentException>(string.IsNullOrEmpty(propertyName), "Property name is required!");
			// Names may arrive with a ".Item" collection accessor. Every occurrence is removed so
			// that the bare member name is matched against the current object's properties.
			const string s_CollectionAccessor = ".Item";
			propertyName = propertyName.Replace(s_CollectionAccessor, string.Empty);

			object newEntry = null;
			// The match is an exact, case-sensitive comparison with the member name. Only the
			// first matching property is used.
			foreach (PropertyInfo info in m_CurrentObject.GetType().GetProperties())
			{
				if (info.Name == propertyName)
				{
					// A fresh default instance always replaces whatever the property held before,
					// so values already filled in under it are discarded.
					newEntry = Activator.CreateInstance(info.PropertyType);
					if (newEntry == null)
					{
						// A null instance leaves both the message and the cursor unchanged and
						// reports false.
						break;
					}
					// The new node is attached to its parent before the cursor moves, so it stays
					// reachable from CurrentMessage. The cursor only ever moves down; Reset is the
					// only way back to the root.
					info.SetValue(m_CurrentObject, newEntry, null);
					m_CurrentObject = newEntry;
					break;
				}
			}

			// False when no property has that name; the cursor stays where it was.
			return newEntry != null;
		}

		/// <summary>
		///     Sets the current message property with the specified value.
		/// </summary>
		/// <param name="property">The property instance with its validated value.</param>
		/// <returns>True if the property was found and its value was set. False otherwise.</returns>
		public bool SetProperty(Asn1Property property)
		{
			Guard.Against<ArgumentNullException>(property == null, "Value to set property with was null!");
			Guard.Against<ArgumentException>(property.HasValidValue == false, string.Format("Property {0} was not set with a valid value", property.Name));

			// The property is looked up on the current cursor object only, not on the root
			// message.
			PropertyInfo info = m_CurrentObject.GetType().GetProperty(property.Name);
			if (info == null)
			{
				return false;
			}

			info.SetValue(m_CurrentObject, property.ValidatedValue, null);
			return true;
		}

		/// <summary>
		///     Sets the properties of the current message to the provided values. This method is all or nothing in that if any
		///     property cannot be set, the message fails.
		/// </summary>
		/// <param name="properties">The properties to set the values for.</param>
		/// <returns>True if all properties could be set. False if any could not.</returns>
		public bool SetProperties(IEnumerable<Asn1Property> properties)
		{
			// This stops at the first property that cannot be set, and the ones set before it keep
			// their new values. An empty sequence returns true.
			foreach (Asn1Property property in properties)
			{
				if (!this.SetProperty(property))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		///     Gets the available nodes for the current message.
		/// </summary>
		/// <returns>
		///     The collection of nodes that can be constructed onto the current message. Empty if no additional nodes are
		///     available.
		/// </returns>
		public List<string> GetAvailableNodes()
		{
			PropertyInfo[] availableInfo = m_CurrentObject.GetType().GetProperties();
			List<string> availableProperties = new List<string>();
			foreach (PropertyInfo info in availableInfo)
			{
				// Only element-typed or NullObject properties are listed, matching what AddNext
				// can descend into. Interface lookup is by full name and ignores case.
				if (info.PropertyType.GetInterface(typeof(IASN1PreparedElement).FullName, true) != null || info.PropertyType == typeof(NullObject))
				{
					availableProperties.Add(CamelCaseSplit.SplitToName(info.Name));
				}
			}

			return availableProperties;
		}

		/// <summary>
		///     Gets the available properties of the current message. Similar to the method GetAvailableNodes except that it
		///     provides property names as specified in the class attributes instead of the property name on the message instance.
		///     The names can be used as indices on the Asn1Property class to access the Validate method for the properties.
		/// </summary>
		/// <returns>
		///     The available properties that can be constructed onto the current message state. Empty if no properties are
		///     available.
		/// </returns>
		public IEnumerable<Asn1Property> GetAvailableProperties()
		{
			return GetAvailableProperties(m_CurrentObject);
		}

		/// <summary>
		///     Gets the available properties of the property specified. Similar to the method GetAvailableNodes except that it
		///     provides property names as specified in the class attributes instead of the property name on the message instance.
		///     The names can be used as indices on the Asn1Property class to access the Validate method for the properties.
		/// </summary>
		/// <param name="elementPropertyName">Name of the element property to retrieve available child properties for.</param>
		/// <returns>
		///     The available properties that can be used to modify the property specified. Empty if the property cannot be
		///     modified.
		/// </returns>
		public IEnumerable<Asn1Property> GetAvailableProperties(string elementPropertyName)
		{
			Guard.Against<ArgumentException>(string.IsNullOrEmpty(elementPropertyName), "Element name is required!");

			// The lookup yields a freshly created default instance rather than the value on the
			// message. The result therefore describes the element's type, and is empty when the
			// name is unknown or the type is not an element.
			object element = this.FindChangeableItem(elementPropertyName);
			if (element is IASN1PreparedElement)
			{
				return GetAvailableProperties(element);
			}

			return new List<Asn1Property>();
		}

		/// <summary>
		///     Gets the available properties of the element specified. Similar to the method GetAvailableNodes except that it
		///     provides property names as specified in the class attributes instead of the property name on the message instance.
		///     The names can be used as indices on the Asn1Property class to access the Validate method for the properties.
		/// </summary>
		/// <param name="element">The element to retrieve all of the available properties for.</param>
		/// <returns>
		///     The available properties that can be used to modify the element specified. Empty if the element cannot be modified.
		/// </returns>
		public static IEnumerable<Asn1Property> GetAvailableProperties(object element)
		{
			PropertyInfo[] info = element.GetType().GetProperties();
			foreach (PropertyInfo propertyInfo in info)
			{
				if (!IsPropertyNode(propertyInfo))
				{
					continue;
				}
				// This is evaluated lazily, so properties are read when the caller enumerates.
				// Each Asn1Property is bound to the given element.
				yield return new Asn1Property(propertyInfo, element);
			}
		}

		/// <summary>
		///     Builds the current message and generates the ASN.1 encoded message string that corresponds with this instance.
		/// </summary>
		/// <returns>The encoding corresponding with the current message.</returns>
		public string BuildMessage()
		{
			string messageString = string.Empty;
			// The I2C builder adds the module address ahead of the same route used for ordinary
			// messages.
			if (m_ExpansionModuleMessage)
			{
				messageString = I2CMessageBuilder.Create().ToI2CModule(m_I2CAddress).WithRoute(m_From, m_To, m_ReplyTo).Build(m_CurrentMessage);
			}
			else
			{
				messageString = MessageBuilder.Create().WithRoute(m_From, m_To, m_ReplyTo).Build(m_CurrentMessage);
			}

			return messageString;
		}

		/// <summary>
		///     Resets the header and current message.
		/// </summary>
		public void Reset()
		{
			Reset(false);
		}

		/// <summary>
		///     Resets the current message and optionally the header.
		/// </summary>
		/// <param name="keepHeader">
		///     Indicates whether or not the current header values should be preserved. True if
		///     they should be kept. False to reset them to known good defaults.
		/// </param>
		public void Reset(bool keepHeader)
		{
			m_CurrentMessage = new Payload();
			m_CurrentObject = m_CurrentMessage;
			// The expansion flag is cleared even when the header is kept. The I2C address is never
			// reset and keeps its last value.
			m_ExpansionModuleMessage = false;

			if (keepHeader)
			{
				return;
			}

			// These are the defaults: to the primary node, from and replying to external
			// application A.
			m_To = NodeID.EnumType.ipcNodeIdPrimarySam;
			m_ReplyTo = NodeID.EnumType.ipcNodeIdExternalApplicationA;
			m_From = NodeID.EnumType.ipcNodeIdExternalApplicationA;
		}

		private static bool IsPropertyNode(PropertyInfo p)
		{
			object[] atts = p.GetCustomAttributes(false);
			foreach (object attribute in atts)
			{
				Type t = attribute.GetType();
				// The type test does not depend on the attribute, so this accepts leaf properties
				// carrying at least one attribute from the org.bn.attributes namespace.
				// Element-typed and NullObject properties are never leaves.
				if (p.PropertyType.GetInterface(typeof(IASN1PreparedElement).FullName, true) == null && p.PropertyType != typeof(NullObject))
				{
					if (t.Namespace == "org.bn.attributes")
					{
						return true;
					}
				}
			}

			return false;
		}

		private object FindChangeableItem(string propertyName)
		{
			// This uses the same name rules as AddNext, but it neither assigns to the message nor
			// moves the cursor. It returns null when no property matches.
			propertyName = propertyName.Replace(".Item", string.Empty);

			object candidateItem = null;
			foreach (PropertyInfo info in m_CurrentObject.GetType().GetProperties())
			{
				if (info.Name == propertyName)
				{
					candidateItem = Activator.CreateInstance(info.PropertyType);
					break;
				}
			}

			return candidateItem;
		}
	}
}
