/*
 * Describes a database column's type as one of a fixed set of kinds, plus a size, a scale and, for
 * names it does not recognize, the raw type name. The static GetType factories build instances
 * from a kind or from a SQL type name such as nvarchar. SetSize, GetAsUnicodeString and AdjustSize
 * return other instances, so no member changes an existing one. DatabaseTypeName maps the kind
 * back to its SQL name, and GetTypeString adds the size for string kinds. That text is also the
 * identity used by ==, Equals and GetHashCode.
 */
using System;

namespace DatabaseAssessmentTool.DBDom
{
	public class DBColumnType
	{
		/// <summary>
		/// Holds the raw name passed to GetType(string, int, int) when it matches no known SQL
		/// name; it stays empty otherwise and is what DatabaseTypeName returns for the User kind.
		/// </summary>
		private String _userTypeName = String.Empty;
		/// <summary>
		/// User is the first member and so the enum's default value; an instance built from an
		/// unrecognized name keeps that default, because the string factory never assigns _typeName
		/// in that case.
		/// </summary>
		public enum DBTypeName
		{
			User,
			Boolean,
			FixedString,
			VariableString,
			Text,
			FixedUnicodeString,
			VariableUnicodeString,
			UnicodeText,
			SignedInteger8,
			SignedInteger16,
			SignedInteger32,
			SignedInteger64,
			UnsignedInteger8,
			UnsignedInteger16,
			UnsignedInteger32,
			UnsignedInteger64,
			Money,
			Single,
			Double,
			DateTime,
			TimeSpan,
			Guid
		}

		DBTypeName _typeName;
		public DBTypeName TypeName
		{
			get
			{
				return _typeName;
			}
		}
		/// <summary>
		/// Gives the enum member name, e.g. "VariableUnicodeString", not the SQL name.
		/// </summary>
		public string FriendlyName
		{
			get
			{
				return _typeName.ToString();
			}
		}
		public bool IsStringType
		{
			get
			{
				return (_typeName == DBTypeName.FixedString ||
						_typeName == DBTypeName.FixedUnicodeString ||
						_typeName == DBTypeName.Text ||
						_typeName == DBTypeName.UnicodeText ||
						_typeName == DBTypeName.VariableString ||
						_typeName == DBTypeName.VariableUnicodeString);
			}
		}
		/// <summary>
		/// The Unicode subset of the six kinds IsStringType accepts.
		/// </summary>
		public bool IsUnicode
		{
			get
			{
				return (_typeName == DBTypeName.FixedUnicodeString ||
						_typeName == DBTypeName.UnicodeText ||
						_typeName == DBTypeName.VariableUnicodeString);
			}
		}
		/// <summary>
		/// Eleven kinds, including Money, Single and Double; Boolean, DateTime, TimeSpan, Guid and
		/// User count as neither string nor numeric. AdjustSize acts only on kinds for which this
		/// is true.
		/// </summary>
		public bool IsNumericType
		{
			get
			{
				return (_typeName == DBTypeName.SignedInteger8 ||
						_typeName == DBTypeName.SignedInteger16 ||
						_typeName == DBTypeName.SignedInteger32 ||
						_typeName == DBTypeName.SignedInteger64 ||
						_typeName == DBTypeName.UnsignedInteger8 ||
						_typeName == DBTypeName.UnsignedInteger16 ||
						_typeName == DBTypeName.UnsignedInteger32 ||
						_typeName == DBTypeName.UnsignedInteger64 ||
						_typeName == DBTypeName.Money ||
						_typeName == DBTypeName.Single ||
						_typeName == DBTypeName.Double);
			}
		}
		int _size;

		public int Size
		{
			get { return _size; }
		}
		int _scale;

		public int Scale
		{
			get { return _scale; }
		}
        public string UserTypeName
        {
            get
            {
                return _userTypeName;
            }
        }
		/// <summary>
		/// Inverse of the string factory: each SQL name returned here parses back to the same kind,
		/// e.g. Double gives "decimal" and "decimal" gives Double. UnsignedInteger16,
		/// UnsignedInteger32, UnsignedInteger64 and TimeSpan have no case, so they throw
		/// ArgumentOutOfRangeException, and so does anything built on this property: GetTypeString,
		/// ToString, == and GetHashCode.
		/// </summary>
		public string DatabaseTypeName
		{
			get
			{
				switch (this._typeName)
				{
					case DBTypeName.SignedInteger64:
						return "bigint";
					case DBTypeName.Boolean:
						return "bit";
					case DBTypeName.UnsignedInteger8:
						return "byte";
					case DBTypeName.FixedString:
						return "char";
					case DBTypeName.Money:
						return "currency";
					case DBTypeName.DateTime:
						return "datetime";
					case DBTypeName.Double:
						return "decimal";
					case DBTypeName.SignedInteger32:
						return "int";
					case DBTypeName.FixedUnicodeString:
						return "nchar";
					case DBTypeName.UnicodeText:
						return "ntext";
					case DBTypeName.VariableUnicodeString:
						return "nvarchar";
					case DBTypeName.SignedInteger16:
						return "smallint";
					case DBTypeName.Text:
						return "text";
					case DBTypeName.SignedInteger8:
						return "tinyint";
					case DBTypeName.VariableString:
						return "varchar";
					case DBTypeName.Guid:
						return "uniqueidentifier";
					case DBTypeName.Single:
						return "float";
                    case DBTypeName.User:
                        return this.UserTypeName;
                    default:
						throw new ArgumentOutOfRangeException("Unknown type name " + this._typeName.ToString());
				}
			}
		}

		/// <summary>
		/// Builds a type of the given kind with size and scale zero and an empty user type name.
		/// </summary>
		public static DBColumnType GetType(DBTypeName name)
		{
			DBColumnType ret = new DBColumnType();
			ret._typeName = name;
			ret._scale = ret._size = 0;
			return ret;
		}
		/// <summary>
		/// Matching is case-insensitive through ToLower, so "NVarChar" and "nvarchar" give the same
		/// kind; a null name throws NullReferenceException. Size and scale are stored for every
		/// kind, unlike the enum factory.
		/// </summary>
		public static DBColumnType GetType(string name, int size, int scale)
		{
			DBColumnType ret = new DBColumnType();

			switch (name.ToLower())
			{
				case "bigint":
					ret._typeName = DBTypeName.SignedInteger64;
					break;
				case "bit":
					ret._typeName = DBTypeName.Boolean;
					break;
				case "byte":
					ret._typeName = DBTypeName.UnsignedInteger8;
					break;
				case "char":
					ret._typeName = DBTypeName.FixedString;
					break;
				case "currency":
					ret._typeName = DBTypeName.Money;
					break;
				case "datetime":
					ret._typeName = DBTypeName.DateTime;
					break;
				case "decimal":
					ret._typeName = DBTypeName.Double;
					break;
				case "float":
					ret._typeName = DBTypeName.Single;
					break;
				case "int":
					ret._typeName = DBTypeName.SignedInteger32;
					break;
				case "nchar":
					ret._typeName = DBTypeName.FixedUnicodeString;
					break;
				case "ntext":
					ret._typeName = DBTypeName.UnicodeText;
					break;
				case "nvarchar":
					ret._typeName = DBTypeName.VariableUnicodeString;
					break;
				case "smallint":
					ret._typeName = DBTypeName.SignedInteger16;
					break;
				case "text":
					ret._typeName = DBTypeName.Text;
					break;
				case "tinyint":
					ret._typeName = DBTypeName.SignedInteger8;
					break;
				case "varchar":
					ret._typeName = DBTypeName.VariableString;
					break;
				case "uniqueidentifier":
					ret._typeName = DBTypeName.Guid;
					break;
                // _typeName stays at its default, User, and the name is kept in its original
                // casing, e.g. "Xml" gives DatabaseTypeName "Xml".
                default:
                    ret._userTypeName = name;
                    break;
            }
			ret._scale = scale;
			ret._size = size;
			return ret;
		}
		/// <summary>
		/// The same kind and scale with a new size, e.g. nvarchar(10) becomes nvarchar(14).
		/// </summary>
		public DBColumnType SetSize(int size)
		{
			// MemberwiseClone copies kind, scale and user type name into a new object, so the
			// original keeps its size; every field is a value or a string, so the copy shares
			// nothing that can change.
			DBColumnType ret = (DBColumnType)MemberwiseClone();
			ret._size = size;
			return ret;
		}
		/// <summary>
		/// Size and scale carry over. FixedString becomes nchar, Text becomes ntext, and every
		/// other kind, including numeric and already-Unicode kinds, becomes nvarchar: varchar(20)
		/// gives nvarchar(20), and nchar(5) gives nvarchar(5).
		/// </summary>
		public DBColumnType GetAsUnicodeString()
		{
			switch (this._typeName)
			{
				case DBTypeName.FixedString:
					return GetType("nchar", this._size, this._scale);
				case DBTypeName.Text:
					return GetType("ntext", this._size, this._scale);
				case DBTypeName.VariableString:
				default:
					return GetType("nvarchar", this._size, this._scale);
			}
		}
		/// <summary>
		/// Only the six string kinds show their size, e.g. "nvarchar(50)" or "varchar(0)" for size
		/// zero; every other kind gives the bare SQL name. Scale never appears.
		/// </summary>
		public string GetTypeString()
		{
			switch (this._typeName)
			{
				case DBTypeName.FixedString:
				case DBTypeName.VariableString:
				case DBTypeName.Text:
				case DBTypeName.FixedUnicodeString:
				case DBTypeName.VariableUnicodeString:
				case DBTypeName.UnicodeText:
					return String.Format("{0}({1})", this.DatabaseTypeName, this._size);
				default:
					return this.DatabaseTypeName;
			}
		}

		public override string ToString()
		{
			return GetTypeString();
		}
		/// <summary>
		/// Equality is by GetTypeString text, so scale is ignored and size counts only for string
		/// kinds: int with size 4 equals int with size 0, while varchar(10) differs from
		/// varchar(20). Two nulls are equal; null and non-null are not. The casts to object keep
		/// the null tests from calling this operator again.
		/// </summary>
		public static bool operator ==(DBColumnType a, DBColumnType b)
		{
            bool a_null = (object)a == null, b_null = (object)b == null;
            if (a_null || b_null)
                return a_null == b_null;
            else
				return a.ToString() == b.ToString();
		}
		public static bool operator !=(DBColumnType a, DBColumnType b)
		{
			return !(a == b);
		}
		public override bool Equals(object obj)
		{
			// An obj that is not a DBColumnType becomes null under as, and null is unequal to this
			// non-null instance, so Equals returns false rather than throwing.
			return (obj as DBColumnType == this);
		}
		public override int GetHashCode()
		{
			// Hashes the same text that == compares, so equal instances hash alike.
			return this.ToString().GetHashCode();
		}
		/// <summary>
		/// Non-numeric kinds come back as this, and so do Money, Single, Double and
		/// UnsignedInteger64, which have no case below. Any other numeric kind comes back as a kind
		/// wide enough for the parsed value. A widened result comes from the enum factory, so its
		/// size and scale are zero. Types never narrow: SignedInteger32 with "5" stays
		/// SignedInteger32.
		/// </summary>
		internal DBColumnType AdjustSize(string valueStr)
		{
			DBColumnType ret = this;
			if (ret.IsNumericType)
			{
				// Only FormatException is caught. Non-numeric text leaves value at 0, which trips
				// no test below, so the type comes back unchanged; a null string throws
				// ArgumentNullException.
				double value = 0;				
				try
				{
					value = Double.Parse(valueStr);
				}
				catch (FormatException)
				{}

				switch (ret.TypeName)
				{
					case DBTypeName.SignedInteger8:
						// As a double, Int64.MaxValue rounds to 2^63. Values beyond the long range
						// become Double.
						if (value > Int64.MaxValue || value < Int64.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.Double);
						else if (value > Int32.MaxValue || value < Int32.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger64);
						else if (value > Int16.MaxValue || value < Int16.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger32);
						else if (value > SByte.MaxValue || value < SByte.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger16);
						break;
					// Example: "40000" exceeds Int16.MaxValue (32767) but not Int32.MaxValue,
					// giving SignedInteger32.
					case DBTypeName.SignedInteger16:
						if (value > Int64.MaxValue || value < Int64.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.Double);
						else if (value > Int32.MaxValue || value < Int32.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger64);
						else if (value > Int16.MaxValue || value < Int16.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger32);
						break;
					case DBTypeName.SignedInteger32:
						if (value > Int64.MaxValue || value < Int64.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.Double);
						else if (value > Int32.MaxValue || value < Int32.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger64);
						break;
					case DBTypeName.SignedInteger64:
						if (value > Int64.MaxValue || value < Int64.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.Double);
						break;
					// Upper bounds are tested first. A byte widens to the signed kind that holds
					// the value, since only byte has a SQL name: 300 gives SignedInteger16. Negative
					// values fall through to the signed tests: -5 gives SignedInteger8 and -200
					// gives SignedInteger16.
					case DBTypeName.UnsignedInteger8:
						if (value > Int64.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.Double);
						else if (value > Int32.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger64);
						else if (value > Int16.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger32);
						else if (value > Byte.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger16);
						else if (value > Int32.MaxValue || value < Int32.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger64);
						else if (value > Int16.MaxValue || value < Int16.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger32);
						else if (value > SByte.MaxValue || value < SByte.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger16);
						else if (value < 0 && value >= SByte.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger8);
						break;
					// Tests run from widest down. "70000" exceeds UInt16.MaxValue (65535), giving
					// UnsignedInteger32. "40000" passes the unsigned tests and exceeds
					// Int16.MaxValue, giving SignedInteger32. "200" exceeds SByte.MaxValue, giving
					// SignedInteger16. "-5" gives SignedInteger8, and "5" keeps UnsignedInteger16.
					case DBTypeName.UnsignedInteger16:
						if (value > UInt64.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.Double);
						else if (value > UInt32.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.UnsignedInteger64);
						else if (value > UInt16.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.UnsignedInteger32);
						else if (value > Int32.MaxValue || value < Int32.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger64);
						else if (value > Int16.MaxValue || value < Int16.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger32);
						else if (value > SByte.MaxValue || value < SByte.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger16);
						else if (value < 0 && value >= SByte.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger8);
						break;
					// Same chain as UnsignedInteger16, so a value from 65536 up to UInt32.MaxValue
					// yields a new UnsignedInteger32 whose size and scale are zero.
					case DBTypeName.UnsignedInteger32:
						if (value > UInt64.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.Double);
						else if (value > UInt32.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.UnsignedInteger64);
						else if (value > UInt16.MaxValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.UnsignedInteger32);
						else if (value > Int32.MaxValue || value < Int32.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger64);
						else if (value > Int16.MaxValue || value < Int16.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger32);
						else if (value > SByte.MaxValue || value < SByte.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger16);
						else if (value < 0 && value >= SByte.MinValue)
							ret = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger8);
						break;
				}
			}
			return ret;
		}
	}
}
