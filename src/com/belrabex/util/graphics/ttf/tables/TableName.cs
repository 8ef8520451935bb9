using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

namespace com.belrabex.util.graphics.ttf.tables
{
    public class TableName : TableTTF
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="checkSum"></param>
		/// <param name="offset"></param>
		/// <param name="len"></param>
		/// <param name="bytes"></param>
		public TableName(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag, checkSum, offset, len, bytes)
		{
			// Starting with an empty list lets serialize run before readTable, with count 0.
			subtablesName = new Array<SubtableName>();
		}
		
		public override void  readTable()
		{
			// Algorithm Source: http://www.microsoft.com/typography/otspec/name.htm			
			
			// Nomenclature representation
			// N-bit unsigned integer	uintN
			// 16-bit unsigned integer	uint16
			// 16-bit signed integer	int16
			// 16-bit signed fixed number with the low 14 bits of fraction (2.14)	f2dot14
			// 32-bit signed fixed-point number (16.16)	Fixed
			// 32-bit unsigned integer .	uint32
			// 32-bit signed integer .	int32
			// Tag    Array of four uint8s (length = 32 bits) used to identify a table, design-variation axis, script, language system, feature, or baseline.
			// Offset16    Short offset to a table, same as uint16, NULL offset = 0x0000
			// Version16Dot16  Packed 32-bit value with major and minor version numbers
			
			
			// Table Layout:
			// Type          Name          Description
			// uint16        format        Format selector.
			// uint16        count         The number of name records.
			// Offset16      stringOffset  Offset to the start of the string storage area.
			
			// Type NameRecord Description
			// NamesID[N]  NameRecord  The name records where count is the number of records.
			
			// NameRecord Table Layout
			// Type      Name      Description
			// uint16    platformID    Platform ID.
			// uint16    encodingID    Platform-specific encoding ID.
			// uint16    languageID    Language ID.
			// uint16    nameID    Name ID.
			// uint16    length    String length (in bytes).
			// Offset16  stringOffset  String offset from stringLeadOffset (=start of storage area).
			
			
			TrueTypeTools ttt = TrueTypeTools.newReader(bytes);
			this.format = ttt.readUInt16();
			this.count = ttt.readUInt16();
			this.stringOffset = ttt.readUInt16();
			// Recreated on each read so that reading twice does not duplicate records.
			this.subtablesName = new Array<SubtableName>();
			
			for (int i = 0; i < count; i++)
			{
				int platformID = ttt.readUInt16();
				int encodingID = ttt.readUInt16();
				int languageID = ttt.readUInt16();
				int nameID = ttt.readUInt16();
				int length = ttt.readUInt16();
				int offset = ttt.readUInt16();
				// The string starts at stringOffset plus the record offset, both measured from the
				// start of the table. length counts bytes, not characters, and the decoding
				// depends on platformID.
				System.String value = TrueTypeTools.bytes2string(bytes.getData(), offset + stringOffset, length, platformID);
				
				SubtableName subtableNamei = new SubtableName(platformID, encodingID, languageID, nameID, value, length, offset);
				
				subtablesName.push(subtableNamei);
				
				// Only the first record with nameID 4, 5 or 13 is kept, whatever its platform or
				// language. Later records with the same ID do not replace it.
				if (nameID == 4 && this.name == null)
				{
					this.name = value;
				}
				else if (nameID == 5 && this.version == null)
				{
					this.version = value;
				}
				else if (nameID == 13 && this.license == null)
				{
					this.license = value;
				}
			}
			
		}
		
		public override System.String ToString()
		{
			JSon json = new JSon();
			json.setAddNewLines(true);
			return json.encodeObject(serialize());
		}
		
		public override Hash<Object> serialize()
		{
			SortedHash<Object> map = new SortedHash<Object>();
			map.set("tag", TrueTypeTools.getStringTag(tag));
			map.set("format", format);
			map.set("count", count);
			map.set("stringOffset", stringOffset);
			
			Array<Object> list = new Array<Object>();
			int i = 0;
			SubtableName subTableName;
			// Iterates up to count, which equals the list size after readTable.
			while (i < count)
			{
				subTableName = subtablesName[i];
				list.push(subTableName.serialize());
				i++;
			}
			
			map.set("nameRecords", list);
			return map;
		}
		
		public string getName()
		{
			return name;
		}
		
		public string getVersion()
		{
			return version;
		}
		
		public string getLicense()
		{
			return license;
		}
		
		private int format;
		private int count;
		private int stringOffset;
		private Array<SubtableName> subtablesName;
		private string name;
		private string version;
		private string license;
	}
}
