/*
 * Defines the classes that XmlSerializer maps to and from a TPCLDrvSetup XML document. The root
 * holds an Installer, an ssdal string and a Printers list. Each Printer has model, friendly name
 * and setting file attributes plus one PrinterPort child. That port's element text is its name,
 * and its attributes mirror properties of the WMI Win32_PrinterPort class.
 */
namespace TPCLDrvSetup
{
	using System;
	using System.Collections.Generic;
	using System.Management;
	using System.Xml;
	using System.Xml.Serialization;

	/// -----------------------------------------------------------------------
	/// <summary>
	///	プリンターのデータクラス
	/// </summary>
	/// ------------------------------------------------------------------------
	public class Printer
	{
		/// <summary>
		/// Maps to an attribute on the Printer element; XmlSerializer leaves a null string
		/// attribute out when writing.
		/// </summary>
		[XmlAttribute("Model")]
		public string Model { get; set; }

		[XmlAttribute("FriendlyName")]
		public string FriendlyName { get; set; }

		[XmlAttribute("SettingFile")]
		public string SettingFile { get; set; }

		/// <summary>
		/// Written as a PrinterPort child element, with PortName as its text and every other
		/// property as an attribute.
		/// </summary>
		[XmlElement("PrinterPort", typeof(PrinterPort))]
		public PrinterPort Port { get; set; }
	}

	[Serializable]
	public class PrinterPort
	{
		public object _dummy;

		/// -----------------------------------------------------------------------
		///	<summary>
		///	Win32_PrinterPortクラスから反映すべきプロパティ
		/// </summary>
		/// ------------------------------------------------------------------------
		/// <see>https://msdn.microsoft.com/ja-jp/library/aa394278 </see>
		[XmlText]
		public string PortName { get; set; }

		[XmlAttribute]
		public string Caption { get; set; }

		[XmlAttribute]
		public string Description { get; set; }

		[XmlAttribute]
		public string Status { get; set; }

		[XmlAttribute]
		public string CreationClassName { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string SystemCreationClassName { get; set; }

		[XmlAttribute]
		public string SystemName { get; set; }

		/// <summary>
		/// Reading fails if this attribute is negative or not a whole number.
		/// </summary>
		[XmlAttribute]
		public uint Type { get; set; }

		/// <summary>
		/// Reading accepts "true", "false", "1" or "0" here.
		/// </summary>
		[XmlAttribute]
		public bool ByteCount { get; set; }

		[XmlAttribute]
		public string HostAddress { get; set; }

		[XmlAttribute]
		public uint PortNumber { get; set; }

		[XmlAttribute]
		public uint Protocol { get; set; }

		[XmlAttribute]
		public string Queue { get; set; }

		[XmlAttribute]
		public string SNMPCommunity { get; set; }

		[XmlAttribute]
		public uint SNMPDevIndex { get; set; }

		[XmlAttribute]
		public bool SNMPEnabled { get; set; }

        [XmlAttribute]
        public string HardwareID { get; set; }
	}

	/// -----------------------------------------------------------------------
	/// <summary>
	///	XMLのトップクラス
	/// </summary>
	/// ------------------------------------------------------------------------
	[XmlRoot("TPCLDrvSetup")]
	public class TPCLDrvSetup
	{
		/// <summary>
		/// The Installer element's text becomes Installer.FileName.
		/// </summary>
		[XmlElement("Installer")]
		public Installer installer { get; set; }

		[XmlElement("ssdal")]
		public string ssdal { get; set; }

		/// <summary>
		/// Items sit inside a Printers wrapper element, one Printer element each.
		/// </summary>
		[XmlArray("Printers"), XmlArrayItem("Printer")]
		public List<Printer> printers { get; set; }

		/// -----------------------------------------------------------------------
		///	<summary>
		///	コンストラクタ
		/// </summary>
		/// ------------------------------------------------------------------------
		public TPCLDrvSetup()
		{
			// A new object, or one read from XML that has no Printers element, has an empty list
			// rather than null.
			this.printers = new List<Printer>();
		}
	}

	/// -----------------------------------------------------------------------
	/// <summary>
	///	インストーラーのデータクラス
	/// </summary>
	/// ------------------------------------------------------------------------
	public class Installer
	{
		[XmlText]
        public string FileName { get; set; }
	}
}
