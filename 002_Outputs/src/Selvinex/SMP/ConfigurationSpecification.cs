/*
 * Reads an XML specification whose root element must be named meta and holds table elements, each
 * with a name attribute and row elements whose cells are attributes named by column letters, and
 * turns it into parameter descriptors, assignment conditions and two writing-order lists. Either
 * constructor ends in Load(Stream), which loads the document once and then walks it once per table
 * kind. Enumerations are parsed first because the other parsers resolve nicknames and groups
 * against them, and irrelevance conditions are parsed before descriptors so each descriptor can
 * receive its own. Rows that fail to parse are dropped silently, while XML load errors leave the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Reflection;
using Selvinex.Common;

namespace Selvinex.SMP
{
    /// <summary>
    /// The specification of the configuration file used for the Motor Configuration Tool.
    /// </summary>
    public class ConfigurationSpecification
    {
        #region Marker
        // Names of specific tables
        public const string ROOT_NODE_NAME = "meta";
        /// <summary>
        /// Every parser skips root children whose element name differs from this, so other elements
        /// inside the root are ignored.
        /// </summary>
        public const string TABLE_NODE_NAME = "table";
        public const string TABLE_NAME_ATTRIBUTE = "name";
        public const string ROW_NODE_NAME = "row";
        /// <summary>
        /// The column attribute names below are derived from this letter by offset, so changing it
        /// shifts every column name at once.
        /// </summary>
        public const char FIRST_COLUMN_ATTRIBUTE = 'a';
        /// <summary>
        /// Table names are compared with == against the name attribute, so matching is exact and
        /// case-sensitive.
        /// </summary>
        public const string TABLE_PARAMETER_DESCRIPTOR_EXTERNAL = "Param Extern";
        public const string TABLE_PARAMETER_DESCRIPTOR_INTERNAL = "Param Intern";
        public const string TABLE_VALUE_ENUMERATIONS_EXTERNAL = "Enum Extern";
        public const string TABLE_VALUE_ENUMERATIONS_INTERNAL = "Enum Intern";
        /// <summary>
        /// Column a of this table feeds WritingOrderStart and column b feeds WritingOrderEnd.
        /// </summary>
        public const string TABLE_WRITING_ORDER = "Writing Order";
        public const string TABLE_ASSIGNMENT_CONDITIONS = "Assign";
        /// <summary>
        /// Rows of this table become conditions that are attached to the descriptor whose code
        /// matches the row's column b.
        /// </summary>
        public const string TABLE_IRRELEVANCE_CONDITIONS = "Irrelevance";

		// Names of XML-attributes columns that hold numerals
        private static string ATTRIBUTE_A = FIRST_COLUMN_ATTRIBUTE.ToString();
        /// <summary>
        /// Each name is the start letter plus an offset, for example 'a' + 1 gives "b" and 'a' + 20
        /// gives "u"; the const start letter is available before these static initializers run.
        /// </summary>
        private static string ATTRIBUTE_B = ((Char)(FIRST_COLUMN_ATTRIBUTE + 1)).ToString();
        private static string ATTRIBUTE_C = ((Char)(FIRST_COLUMN_ATTRIBUTE + 2)).ToString();
        private static string ATTRIBUTE_D = ((Char)(FIRST_COLUMN_ATTRIBUTE + 3)).ToString();
        private static string ATTRIBUTE_E = ((Char)(FIRST_COLUMN_ATTRIBUTE + 4)).ToString();
        private static string ATTRIBUTE_F = ((Char)(FIRST_COLUMN_ATTRIBUTE + 5)).ToString();
        private static string ATTRIBUTE_G = ((Char)(FIRST_COLUMN_ATTRIBUTE + 6)).ToString();
        private static string ATTRIBUTE_H = ((Char)(FIRST_COLUMN_ATTRIBUTE + 7)).ToString();
        private static string ATTRIBUTE_I = ((Char)(FIRST_COLUMN_ATTRIBUTE + 8)).ToString();
        private static string ATTRIBUTE_J = ((Char)(FIRST_COLUMN_ATTRIBUTE + 9)).ToString();
        private static string ATTRIBUTE_K = ((Char)(FIRST_COLUMN_ATTRIBUTE + 10)).ToString();
        private static string ATTRIBUTE_L = ((Char)(FIRST_COLUMN_ATTRIBUTE + 11)).ToString();
        private static string ATTRIBUTE_M = ((Char)(FIRST_COLUMN_ATTRIBUTE + 12)).ToString();
        private static string ATTRIBUTE_N = ((Char)(FIRST_COLUMN_ATTRIBUTE + 13)).ToString();
        private static string ATTRIBUTE_O = ((Char)(FIRST_COLUMN_ATTRIBUTE + 14)).ToString();
        private static string ATTRIBUTE_P = ((Char)(FIRST_COLUMN_ATTRIBUTE + 15)).ToString();
        private static string ATTRIBUTE_Q = ((Char)(FIRST_COLUMN_ATTRIBUTE + 16)).ToString();
        private static string ATTRIBUTE_R = ((Char)(FIRST_COLUMN_ATTRIBUTE + 17)).ToString();
        private static string ATTRIBUTE_S = ((Char)(FIRST_COLUMN_ATTRIBUTE + 18)).ToString();
        private static string ATTRIBUTE_T = ((Char)(FIRST_COLUMN_ATTRIBUTE + 19)).ToString();
        /// <summary>
        /// Column u is the last one read, by the read-only OTP flag of a descriptor row.
        /// </summary>
        private static string ATTRIBUTE_U = ((Char)(FIRST_COLUMN_ATTRIBUTE + 20)).ToString();
        #endregion

        #region Constructor
        /// <param name="stream">The data stream holding the specification</param>
        public ConfigurationSpecification( Stream stream )
        {
            // The logger is created before Load, so it exists even while parsing runs.
            logger = new DebugLogger( this );
            Load( stream );
        }

        /// <param name="file">The path to a specification file</param>
        public ConfigurationSpecification( String file )
        {
            // A missing or unreadable file throws from File.OpenRead inside Load and leaves this
            // constructor with an exception.
            logger = new DebugLogger( this );
            Load( file );
        }

        #endregion

        #region Properties
        /// <summary>
        /// All descriptors specified 
        /// </summary>
        public ParameterDescriptor[] Descriptors
        {
            // Holds only rows of the two descriptor tables that parsed without an exception; it is
            // empty, not null, when no such rows exist.
            get { return _descriptors; }
            private set { _descriptors = value; }
        }

        /// <summary>
        /// All additional assignment conditions
        /// </summary>
        public NumericalCondition[] Assignments
        {
            // Set once by Load from the assignment table; the setter is private, so callers can
            // only read the parsed conditions.
            get { return _assignments; }
            private set { _assignments = value; }
        }

        /// <summary>
        /// The parameters to be writtin before reset
        /// </summary>
        public SmpAdiParamCode[] WritingOrderStart
        {
            // Codes appear in the same order as the rows of the writing-order table, taken from
            // column a.
            get { return _writingOrderStart; }
            private set { _writingOrderStart = value; }
        }

        /// <summary>
        /// The parameters to be writtin after reset
        /// </summary>
        public SmpAdiParamCode[] WritingOrderEnd
        {
            // Codes appear in row order, taken from column b, and rows without that column are
            // skipped.
            get { return _writingOrderEnd; }
            private set { _writingOrderEnd = value; }
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Any XmlException from loading is not caught here and propagates to the constructor; only
        /// the per-row parsing below swallows errors.
        /// </summary>
        private void Load( Stream stream )
        {
            XmlDocument document = new XmlDocument();
            document.Load( stream );

            // Must come first: the later parsers look up enumeration nicknames and groups in this
            // array.
            NamedValue<double>[] enumerations = ParseEnumerations( document.DocumentElement );
            // Irrelevance conditions are parsed inline and handed to ParseDescriptors, which
            // attaches to each descriptor those whose Subject equals its code; they are not kept
            // anywhere else.
            this.Descriptors = ParseDescriptors( document.DocumentElement, enumerations, ParseIrrelevancies( document.DocumentElement, enumerations ) );
            // Non-numeric parameters in assignment rows are resolved against the enumerations
            // parsed above.
            this.Assignments = ParseAssignments( document.DocumentElement, enumerations );
			// The same table is read twice, once per column, so start and end lists are
			// independent and may differ in length.
			this.WritingOrderStart = ParseWritingOrder( document.DocumentElement, ConfigurationSpecification.ATTRIBUTE_A );
            this.WritingOrderEnd = ParseWritingOrder( document.DocumentElement, ConfigurationSpecification.ATTRIBUTE_B );
        }

        /// <summary>
        /// The using block disposes the file stream once Load(Stream) returns or throws.
        /// </summary>
        private void Load( String file )
        {
            using( Stream data = File.OpenRead( file) )
            {
                this.Load( data );
            }
        }

        /// <summary>
        /// Builds the enumeration list from the internal enumeration table only; within each group
        /// values count up from zero unless a row gives an explicit value, so a group with rows
        /// lacking column c then c="0x10" then lacking c yields 0, 16, 17.
        /// </summary>
        private NamedValue<double>[] ParseEnumerations( XmlNode root)
        {
            XmlNode node;
            XmlAttribute nameAttribute;
            String group = String.Empty;
            List<NamedValue<double>> parsed = new List<NamedValue<double>>();

            // A root with any other name yields an empty array rather than an error.
            if( root.Name == ROOT_NODE_NAME )
            {
                // For each child node
                foreach( XmlNode cNode in root.ChildNodes )
                {
                    // Is it a table ?
                    if( cNode.Name != TABLE_NODE_NAME )
                        continue;
                    node = cNode;

                    // Has the table a name attribute ?
                    if( ( nameAttribute = node.Attributes[TABLE_NAME_ATTRIBUTE] ) == null )
                        continue;

                    // Is this desired enumerations table ?
                    if( nameAttribute.Value == TABLE_VALUE_ENUMERATIONS_INTERNAL )
                    {
                        // For all subnodes in this table
                        group = String.Empty;
                        // The counter and group are reset per matching table, so a second table
                        // with the same name starts counting again.
                        uint value = 0;
                        foreach( XmlNode subnode in node.ChildNodes )
                        {
                            // Is it a row ?
                            if( subnode.Name != ROW_NODE_NAME ) continue;

                            try
                            {
                                XmlAttribute attribute;
                                // A row without column a keeps the group of the previous row, so
                                // group names only need to appear where they change.
                                if( ( attribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_A] ) != null )
                                {
                                    // If the group changed
                                    if( group != attribute.Value )
                                    {
                                        // Restart the counting
                                        group = attribute.Value;
                                        // Resetting only on a change means consecutive rows
                                        // sharing a group name keep incrementing the same counter.
                                        value = 0;
                                    }
                                }

                                // Skip identifier rows ?
                                String nickname = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_B].Value;
                                // Rows whose nickname starts with two underscores are skipped
                                // after the group check, so they can still start a new group and
                                // reset the counter, but they consume no value; a row without
                                // column b throws and is dropped by the catch.
                                if( nickname.StartsWith( "__", StringComparison.InvariantCultureIgnoreCase ) ) continue;

                                // Parse the value; pattern may be HEX- or DEC-IFormat and default to incrementing identifier
                                if( ( attribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_C] ) != null )
                                {
                                    // A "0x" prefix, checked case-insensitively, selects
                                    // hexadecimal parsing of the rest, otherwise decimal; an
                                    // unparsable value throws and drops the row. The chosen value
                                    // is stored and then incremented, so the next row without
                                    // column c receives this value plus one.
                                    value = attribute.Value.StartsWith( "0x", StringComparison.InvariantCultureIgnoreCase ) ? UInt32.Parse( attribute.Value.Substring( 2 ), NumberStyles.HexNumber ) : UInt32.Parse( attribute.Value );
                                }

                                // Parse the English name
                                String English = ((attribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_D]) != null) ? attribute.Value : String.Empty;

                                // Parse the German name
                                String German = ((attribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_E]) != null) ? attribute.Value : String.Empty;

                                // Register an enumeration
                                parsed.Add( new NamedValue<double>( value++, nickname, English, German, group ) );
                            }
                            catch( Exception )
                            {
                            }
                        }
                    }
                }
            }
            return parsed.ToArray();
        }

        /// <summary>
        /// Parses irrelevance rows into conditions with a reference code, a subject code, a
        /// comparison and a list of numeric parameters.
        /// </summary>
        private ConfigurationSpecificationCondition[] ParseIrrelevancies( XmlNode root, NamedValue<double>[] enumerations )
        {
            XmlNode node;
            XmlAttribute nameAttribute;
            List<ConfigurationSpecificationCondition> parsed = new List<ConfigurationSpecificationCondition>();

            if( root.Name == ROOT_NODE_NAME )
            {
                // For each child node
                foreach( XmlNode cNode in root.ChildNodes )
                {
                    // Is it a table ?
                    if( cNode.Name != TABLE_NODE_NAME ) 
                        continue;
                    node = cNode;
                
                    // Has the table a name attribute ?
                    if( ( nameAttribute = node.Attributes[TABLE_NAME_ATTRIBUTE] ) == null ) 
                        continue;

                    // Is this desired descriptors table ?
                    if( nameAttribute.Value == TABLE_IRRELEVANCE_CONDITIONS )
                    {
                        // For all subnodes in this table
                        foreach( XmlNode subnode in node.ChildNodes )
                        {
                            // Is it a row ?
                            if( subnode.Name != ROW_NODE_NAME ) continue;

                            // Any exception in the row, such as a missing required column or an
                            // unknown comparison text, drops only this row.
                            try
                            {
                                // Parse all required informations
                                SmpAdiParamCode reference = (SmpAdiParamCode)UInt16.Parse( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_A].Value.Substring( 2 ), NumberStyles.HexNumber );
                                // Both codes drop the first two characters before hex parsing, so
                                // the cells are expected to carry a two-character prefix such as
                                // "0x"; "0x0123" gives 0x0123.
                                SmpAdiParamCode subject = (SmpAdiParamCode)UInt16.Parse( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_B].Value.Substring( 2 ), NumberStyles.HexNumber );
                                // Only the six operators =, !=, <, <=, > and >= are accepted;
                                // anything else throws FormatException and the row is dropped.
                                NumericalConditionComparisonType compare = ParseComparison( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_C].Value );
                                List<Double> parameters = new List<Double>();
                                // Parameters are taken by attribute position from the fourth
                                // attribute on, not by column name, so they follow whatever
                                // attributes come after the first three in document order.
                                for( Int32 i = 3; i < subnode.Attributes.Count; ++i)
                                {
                                    double parameter;
                                    // Double.TryParse uses the current culture, so decimal
                                    // separators are read according to it; on failure the cell is
                                    // treated as an enumeration nickname, matched trimmed and
                                    // case-insensitively, and Array.Find returns
                                    // default(NamedValue<double>) when none matches.
                                    if (Double.TryParse( subnode.Attributes[i].Value, out parameter ) )
                                        parameters.Add( parameter );
                                    else
                                        parameters.Add( Array.Find( enumerations, delegate( NamedValue<double> j ) { return j.Nickname.Trim().Equals( subnode.Attributes[i].Value.Trim() , StringComparison.InvariantCultureIgnoreCase ); } ).Value );
                                }

                                // Register the parsed condition
                                parsed.Add( new ConfigurationSpecificationCondition( reference, subject, compare, parameters.ToArray() ) );
                            }
                            catch( Exception )
                            {
                            }
                        }
                    }
                }
            }
            // Empty when the root name differs, the table is absent or every row failed.
            return parsed.ToArray();
        }

        /// <summary>
        /// Same row scheme as the irrelevance parser but without a reference column: column a is
        /// the subject code, column b the comparison, and the rest are parameters.
        /// </summary>
        private NumericalCondition[] ParseAssignments( XmlNode root, NamedValue<double>[] enumerations )
        {
            XmlNode node;
            XmlAttribute nameAttribute;
            List<NumericalCondition> parsed = new List<NumericalCondition>();

            if( root.Name == ROOT_NODE_NAME )
            {
                // For each child node
                foreach( XmlNode cNode in root.ChildNodes )
                {
                    // Is it a table ?
                    if( cNode.Name != TABLE_NODE_NAME )
                        continue;
                    node = cNode;

                    // Has the table a name attribute ?
                    if( ( nameAttribute = node.Attributes[TABLE_NAME_ATTRIBUTE] ) == null )
                        continue;

                    // Is this desired descriptors table ?
                    if( nameAttribute.Value == TABLE_ASSIGNMENT_CONDITIONS )
                    {
                        // For all subnodes in this table
                        foreach( XmlNode subnode in node.ChildNodes )
                        {
                            // Is it a row ?
                            if( subnode.Name != ROW_NODE_NAME ) continue;

                            try
                            {
                                // Parse all required informations
                                SmpAdiParamCode subject = (SmpAdiParamCode)UInt16.Parse( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_A].Value.Substring( 2 ), NumberStyles.HexNumber );
                                // Comparison text is the same operator set as for irrelevance rows
                                // and throws FormatException on anything else.
                                NumericalConditionComparisonType compare = ParseComparison( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_B].Value );
                                List<Double> parameters = new List<Double>();
                                // Parameters start at the third attribute by position, so
                                // attribute order in the XML matters.
                                for( Int32 i = 2; i < subnode.Attributes.Count; ++i )
                                {
                                    double parameter;
                                    // Numbers are parsed with the current culture; other text is
                                    // looked up as an enumeration nickname, trimmed and
                                    // case-insensitive.
                                    if( Double.TryParse( subnode.Attributes[i].Value, out parameter ) )
                                        parameters.Add( parameter );
                                    else
                                        parameters.Add( Array.Find( enumerations, delegate( NamedValue<double> j ) { return j.Nickname.Trim().Equals( subnode.Attributes[i].Value.Trim() , StringComparison.InvariantCultureIgnoreCase ); } ).Value );
                                }

                                // Register the parsed condition
                                parsed.Add( new NumericalCondition( subject, compare, parameters.ToArray() ) );
                            }
                            catch( Exception )
                            {
                            }
                        }
                    }
                }
            }
            return parsed.ToArray();
        }

        /// <summary>
        /// Reads both the external and the internal descriptor tables into one list, marking each
        /// descriptor with the table it came from, and attaches enumeration values and irrelevance
        /// conditions.
        /// </summary>
        private ParameterDescriptor[] ParseDescriptors( XmlNode root, NamedValue<double>[] enumerations, ConfigurationSpecificationCondition[] irrelevancies )
        {
            XmlNode node;
            XmlAttribute nameAttribute;
            List<ParameterDescriptor> parsed = new List<ParameterDescriptor>();

            if( root.Name == ROOT_NODE_NAME )
            {
                // For each child node
                foreach( XmlNode cNode in root.ChildNodes )
                {
                    // Is it a table ?
                    if( cNode.Name != TABLE_NODE_NAME )
                        continue;
                    node = cNode;

                    // Has the table a name attribute ?
                    if( ( nameAttribute = node.Attributes[TABLE_NAME_ATTRIBUTE] ) == null )
                        continue;

                    // Is this desired descriptors table ?
                    if( nameAttribute.Value == TABLE_PARAMETER_DESCRIPTOR_EXTERNAL || nameAttribute.Value == TABLE_PARAMETER_DESCRIPTOR_INTERNAL )
                    {
                        // Is this table an external description
                        bool isExternal = ( nameAttribute.Value == TABLE_PARAMETER_DESCRIPTOR_EXTERNAL );

                        // For all subnodes in this table
                        foreach( XmlNode subnode in node.ChildNodes )
                        {
                            // Is it a row ?
                            if( subnode.Name != ROW_NODE_NAME ) continue;

                            // A row is added only if every required column exists and every parse
                            // helper accepts its text; otherwise the exception is swallowed and
                            // the row vanishes without notice.
                            try
                            {
                                // The code drops the first two characters of column a and parses
                                // the rest as hex, so "0x2010" becomes 0x2010.
                                SmpAdiParamCode code = (SmpAdiParamCode)UInt16.Parse( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_A].Value.Substring( 2 ), NumberStyles.HexNumber );
                                // Column b is required; a missing attribute throws and drops the
                                // row.
                                String Nickname = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_B].Value;
                                // nameAttribute is reused as a scratch variable for row cells;
                                // this is harmless because isExternal was fixed before the row
                                // loop and the next table reassigns it.
                                String English = ((nameAttribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_C]) != null) ? nameAttribute.Value : String.Empty;
                                String German = ((nameAttribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_D]) != null) ? nameAttribute.Value : String.Empty;
                                // Column e is required and must be one of the type names ParseType
                                // knows, otherwise the row is dropped.
                                SmpDataType DataType = ParseType( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_E].Value );
                                SmpUserType ReadUser = ParseUser( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_F].Value );
                                SmpUserType WriteUser = ParseUser( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_G].Value );
                                // Missing bounds default to the full double range; a present bound
                                // goes through ParseLimit, which can still fall back to the same
                                // default when the text cannot be parsed for the data type.
                                Double LowerBoundary = ((nameAttribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_H]) != null) ? ParseLimit( nameAttribute.Value, DataType, Double.MinValue ) : Double.MinValue;
                                Double UpperBoundary = ((nameAttribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_I]) != null) ? ParseLimit( nameAttribute.Value, DataType, Double.MaxValue ) : Double.MaxValue;
                                // Columns k and q are optional and default to
                                // SmpParamDisplayFormat.Default and SmpParamBlacklist.None, while
                                // l through p are required.
                                SmpParamDisplayFormat Format = ((nameAttribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_K]) != null) ? ParseFormat( nameAttribute.Value ) : SmpParamDisplayFormat.Default;
                                SmpParamRuntimeType Runtime = ParseRuntime( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_L].Value );
                                SmpParamGroup Group = ParseGroup( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_M].Value );
                                SmpParamUnitFormat FloatingUnit = ParseUnit( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_N].Value );
                                SmpParamUnitFormat IntegerUnit = ParseUnit( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_O].Value );
                                Boolean IsGearDependent = ParseBoolean( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_P].Value );
                                SmpParamBlacklist Blacklist = ((nameAttribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_Q]) != null) ? ParseBlacklist( nameAttribute.Value ) : SmpParamBlacklist.None;
                                // Column r names an enumeration group; every enumeration whose
                                // Group equals it exactly, case-sensitively, becomes a value of
                                // this descriptor. A missing column gives an empty array, and a
                                // name matching no group also gives an empty array.
                                NamedValue<double>[] Values = ((nameAttribute = subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_R]) != null) ? Array.FindAll( enumerations, delegate( NamedValue<double> i ) { return i.Group == nameAttribute.Value; } ) : new NamedValue<double>[0];
                                // Columns s, t and u accept only yes or no, any case, and are
                                // required.
                                Boolean IsReset = ParseBoolean( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_S].Value );
                                Boolean IsReadOnlyFlash = ParseBoolean( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_T].Value );
                                Boolean IsReadOnlyOtp = ParseBoolean( subnode.Attributes[ConfigurationSpecification.ATTRIBUTE_U].Value );
                                // Only irrelevance conditions whose Subject equals this row's code
                                // are attached; conditions whose subject matches no descriptor are
                                // discarded.
                                NumericalCondition[] Irrelevancies = Array.FindAll( irrelevancies, delegate( ConfigurationSpecificationCondition i ) { return i.Subject == code; } );

                                // isExternal is true only for rows of the external descriptor
                                // table.
                                parsed.Add( new ParameterDescriptor( code, Nickname, English, German, DataType, ReadUser, WriteUser, Group, LowerBoundary, UpperBoundary, Format, Runtime, FloatingUnit, IntegerUnit, IsGearDependent, Blacklist, IsReset, IsReadOnlyFlash, IsReadOnlyOtp, isExternal, Values, Irrelevancies ) );
                            }
                            catch( Exception )
                            {
                            }
                        }
                    }
                }
            }
            return parsed.ToArray();
        }

        /// <summary>
        /// Collects parameter codes from one column of the writing-order table, preserving row
        /// order.
        /// </summary>
        private SmpAdiParamCode[] ParseWritingOrder( XmlNode root, String column )
        {
            XmlNode node;
            XmlAttribute nameAttribute;
            List<SmpAdiParamCode> parsed = new List<SmpAdiParamCode>();

            if( root.Name == ROOT_NODE_NAME )
            {
                // For each child node
                foreach( XmlNode cNode in root.ChildNodes )
                {
                    // Cancel if no table
                    if( cNode.Name != TABLE_NODE_NAME )
                        continue;
                    node = cNode;

                    // Is this desired descriptors table ?
                    if( ( nameAttribute = node.Attributes[TABLE_NAME_ATTRIBUTE] ) == null || !( nameAttribute.Value == TABLE_WRITING_ORDER ) )
                        continue;

                    // For all subnodes in this table
                    foreach( XmlNode subnode in node.ChildNodes )
                    {
                        // Is it a row ?
                        if( subnode.Name != ROW_NODE_NAME ) continue;

                        // A row without a value in this column is skipped, which lets the start
                        // and end lists have different lengths.
                        if( subnode.Attributes[column] != null )
                        {
                            try
                            {
                                // The first two characters are dropped before hex parsing; a
                                // malformed cell drops only that entry.
                                parsed.Add( (SmpAdiParamCode)UInt16.Parse( subnode.Attributes[column].Value.Substring( 2 ), NumberStyles.HexNumber ) );
                            }
                            catch( Exception )
                            {
                            }
                        }
                    }                    
                }
            }
            return parsed.ToArray();
        }

        /// <summary>
        /// Maps type names, compared case-insensitively, to data types; unknown names throw
        /// FormatException so the descriptor row is dropped.
        /// </summary>
        private SmpDataType ParseType( String value )
        {
            switch( value.ToLowerInvariant() )
            {
                case "bool": return SmpDataType.DT_BOOL;
                case "int8": return SmpDataType.DT_INT8;
                case "int16": return SmpDataType.DT_INT16;
                case "int32": return SmpDataType.DT_INT32;
                case "uint8": return SmpDataType.DT_UINT8;
                case "uint16": return SmpDataType.DT_UINT16;
                case "uint32": return SmpDataType.DT_UINT32;
                case "float": return SmpDataType.DT_FLOAT;
                case "enum": return SmpDataType.DT_ENUM;
                case "int64": return SmpDataType.DT_INT64;
                case "uint64": return SmpDataType.DT_UINT64;
                case "string": return SmpDataType.DT_STRING;
                case "binary": return SmpDataType.DT_BINARY;
                case "var32": return SmpDataType.DT_VAR32;
                default:
                    // The message combines the method name and the rejected text.
                    throw new FormatException( Strings.WordSequence( MethodBase.GetCurrentMethod().Name, value ) );
            }
        }

        /// <summary>
        /// Maps user-level names, compared case-insensitively, to user types; all becomes
        /// USER_DEFAULT and support becomes USER_SPECIAL.
        /// </summary>
        private SmpUserType ParseUser( String value )
        {
            switch( value.ToLowerInvariant() )
            {
                case "all": return SmpUserType.USER_DEFAULT;
                case "profi": return SmpUserType.USER_PROFI;
                case "advanced": return SmpUserType.USER_ADVANCED;
                case "root": return SmpUserType.USER_ROOT;
                case "support": return SmpUserType.USER_SPECIAL;
                case "none": return SmpUserType.USER_NONE;
                default:
                    throw new FormatException( Strings.WordSequence( MethodBase.GetCurrentMethod().Name, value ) );
            }
        }

        /// <summary>
        /// Turns a boundary cell into a number: a symbolic limit such as int16 min or max, or a
        /// literal parsed for the parameter's data type, and returns fallback when neither applies.
        /// </summary>
        private Double ParseLimit( String value, SmpDataType type, Double fallback )
        {
            switch( value.ToLowerInvariant() )
            {
                // A symbolic limit of the parameter's own type means no extra restriction and
                // yields the double extreme; for another type it yields that type's limit, so an
                // int16 max on an int32 parameter gives 32767 while on an int16 parameter it gives
                // Double.MaxValue.
                case "int8：min": { return type == SmpDataType.DT_INT8 ? Double.MinValue : Convert.ToDouble( SByte.MinValue ); }
                case "int8：max": { return type == SmpDataType.DT_INT8 ? Double.MaxValue : Convert.ToDouble( SByte.MaxValue ); }
                case "uint8：min": { return type == SmpDataType.DT_UINT8 ? Double.MinValue : Convert.ToDouble( Byte.MinValue ); }
                case "uint8：max": { return type == SmpDataType.DT_UINT8 ? Double.MaxValue : Convert.ToDouble( Byte.MaxValue ); }
                case "int16：min": { return type == SmpDataType.DT_INT16 ? Double.MinValue : Convert.ToDouble( Int16.MinValue ); }
                case "int16：max": { return type == SmpDataType.DT_INT16 ? Double.MaxValue : Convert.ToDouble( Int16.MaxValue ); }
                case "uint16：min": { return type == SmpDataType.DT_UINT16 ? Double.MinValue : Convert.ToDouble( UInt16.MinValue ); }
                case "uint16：max": { return type == SmpDataType.DT_UINT16 ? Double.MaxValue : Convert.ToDouble( UInt16.MaxValue ); }
                case "int32：min": { return type == SmpDataType.DT_INT32 ? Double.MinValue : Convert.ToDouble( Int32.MinValue ); }
                case "int32：max": { return type == SmpDataType.DT_INT32 ? Double.MaxValue : Convert.ToDouble( Int32.MaxValue ); }
                case "uint32：min": { return type == SmpDataType.DT_UINT32 ? Double.MinValue : Convert.ToDouble( UInt32.MinValue ); }
                case "uint32：max": { return type == SmpDataType.DT_UINT32 ? Double.MaxValue : Convert.ToDouble( UInt32.MaxValue ); }
                case "int64：min": { return type == SmpDataType.DT_INT64 ? Double.MinValue : Convert.ToDouble( Int64.MinValue ); }
                case "int64：max": { return type == SmpDataType.DT_INT64 ? Double.MaxValue : Convert.ToDouble( Int64.MaxValue ); }
                case "uint64：min": { return type == SmpDataType.DT_UINT64 ? Double.MinValue : Convert.ToDouble( UInt64.MinValue ); }
                case "uint64：max": { return type == SmpDataType.DT_UINT64 ? Double.MaxValue : Convert.ToDouble( UInt64.MaxValue ); }
                // Float limits count as the type's own for both DT_FLOAT and DT_VAR32.
                case "float：min": { return ( ( type == SmpDataType.DT_FLOAT ) || ( type == SmpDataType.DT_VAR32 ) ) ? Double.MinValue : Convert.ToDouble( Single.MinValue ); }
                case "float：max": { return ( ( type == SmpDataType.DT_FLOAT ) || ( type == SmpDataType.DT_VAR32 ) ) ? Double.MaxValue : Convert.ToDouble( Single.MaxValue ); }
                // Double limits always yield the double extremes whatever the data type.
                case "double：min": { return Double.MinValue; }
                case "double：max": { return Double.MaxValue; }
                default:
                    {
                        try
                        {
                            // Literals are parsed with the range of the data type and the current
                            // culture, so "300" for a uint8 parameter overflows, is caught and
                            // returns fallback.
                            switch( type )
                            {
                                case SmpDataType.DT_UINT8: return Byte.Parse( value );
                                case SmpDataType.DT_INT8: return SByte.Parse( value );
                                case SmpDataType.DT_UINT16: return UInt16.Parse( value );
                                case SmpDataType.DT_INT16: return Int16.Parse( value );
                                case SmpDataType.DT_UINT32: return UInt32.Parse( value );
                                case SmpDataType.DT_INT32: return Int32.Parse( value );
                                case SmpDataType.DT_UINT64: return UInt64.Parse( value );
                                case SmpDataType.DT_INT64: return Int64.Parse( value );
                                case SmpDataType.DT_FLOAT: return Single.Parse( value );
                                // Data types without a case here, such as DT_BOOL, DT_ENUM or
                                // DT_STRING, fall through to the fallback.
                                case SmpDataType.DT_DOUBLE: return Double.Parse( value );
                                case SmpDataType.DT_VAR32: return Single.Parse( value );
                            }
                        }
                        catch { }
                        // Reached after any parse failure or unlisted type, returning
                        // Double.MinValue for lower and Double.MaxValue for upper bounds as the
                        // caller passes them.
                        return fallback;
                    }
            }
        }

        /// <summary>
        /// Maps display format names, compared case-insensitively, to formats; unknown names throw
        /// so the row is dropped.
        /// </summary>
        private SmpParamDisplayFormat ParseFormat( String value )
        {
            switch( value.ToLowerInvariant() )
            {
                case "default": return SmpParamDisplayFormat.Default;
                case "hex-full": return SmpParamDisplayFormat.HexFull;
                case "hex-short": return SmpParamDisplayFormat.HexShort;
                case "date": return SmpParamDisplayFormat.Date;
                case "time": return SmpParamDisplayFormat.Time;
                case "version": return SmpParamDisplayFormat.Version;
                case "0decimals": return SmpParamDisplayFormat.Decimals0;
                case "1decimals": return SmpParamDisplayFormat.Decimals1;
                case "ip": return SmpParamDisplayFormat.IP;
                case "mac": return SmpParamDisplayFormat.MAC;
                case "otp-assembly": return SmpParamDisplayFormat.OtpAssembly;
                default:
                    throw new FormatException( Strings.WordSequence( MethodBase.GetCurrentMethod().Name, value ) );
            }
        }

        /// <summary>
        /// Accepts only cyclic, asynchronous or permanent, in any case.
        /// </summary>
        private SmpParamRuntimeType ParseRuntime( String value )
        {
            switch( value.ToLowerInvariant() )
            {
                case "cyclic": return SmpParamRuntimeType.Cyclic;
                case "asynchronous": return SmpParamRuntimeType.Asynchronous;
                case "permanent": return SmpParamRuntimeType.Permanent;
                default:
                    throw new FormatException( Strings.WordSequence( MethodBase.GetCurrentMethod().Name, value ) );
            }
        }

        /// <summary>
        /// Maps group names, compared case-insensitively, to parameter groups; any other text
        /// throws FormatException.
        /// </summary>
        private SmpParamGroup ParseGroup( String value )
        {
            switch( value.ToLowerInvariant() )
            {
                case "none": return SmpParamGroup.None;
                case "motor": return SmpParamGroup.Motor;
                case "voltage": return SmpParamGroup.Voltage;
                case "gear": return SmpParamGroup.Gear;
                case "brake": return SmpParamGroup.Brake;
                case "referencing": return SmpParamGroup.Referencing;
                case "controller": return SmpParamGroup.Controller;
                case "positioning": return SmpParamGroup.Positioning;
                case "device": return SmpParamGroup.Device;
                case "communication": return SmpParamGroup.Communication;
                case "ethernet": return SmpParamGroup.Ethernet;
                case "common": return SmpParamGroup.Common;
                case "information": return SmpParamGroup.Information;
                case "otp": return SmpParamGroup.OTP;
                default:
                    throw new FormatException( Strings.WordSequence( MethodBase.GetCurrentMethod().Name, value ) );
            }
        }

        /// <summary>
        /// Unit text must match the full name including the bracketed symbol after lower-casing, so
        /// "Volt [V]" matches but "Volt" alone throws.
        /// </summary>
        private SmpParamUnitFormat ParseUnit( String value )
        {
            switch( value.ToLowerInvariant() )
            {
                case "none": return SmpParamUnitFormat.None;
                case "range": return SmpParamUnitFormat.Range;
                case "velocity [m/s]": return SmpParamUnitFormat.Velocity;
                case "acceleration [m/s²]": return SmpParamUnitFormat.Acceleration;
                case "jerk [m/s³]": return SmpParamUnitFormat.Jerk;
                case "ampère [a]": return SmpParamUnitFormat.Ampere;
                case "milliampère [ma]": return SmpParamUnitFormat.MilliAmpere;
                case "microampère [ua]": return SmpParamUnitFormat.MicroAmpere;
                case "second [s]": return SmpParamUnitFormat.Second;
                case "millisecond [ms]": return SmpParamUnitFormat.MilliSecond;
                case "microsecond [us]": return SmpParamUnitFormat.MicroSecond;
                case "celsius [°c]": return SmpParamUnitFormat.Celsius;
                case "percent [%]": return SmpParamUnitFormat.Percent;
                case "volt [v]": return SmpParamUnitFormat.Volt;
                case "millivolt [mv]": return SmpParamUnitFormat.MilliVolt;
                case "microvolt [uv]": return SmpParamUnitFormat.MicroVolt;
                case "ohm [ω]": return SmpParamUnitFormat.Ohm;
                case "milliohm [mω]": return SmpParamUnitFormat.MilliOhm;
                case "microohm [uω]": return SmpParamUnitFormat.MicroOhm;
                case "henry [h]": return SmpParamUnitFormat.Henry;
                case "millihenry [mh]": return SmpParamUnitFormat.MilliHenry;
                case "microhenry [uh]": return SmpParamUnitFormat.MicroHenry;
                case "newtonmetreperampere [nm/a]": return SmpParamUnitFormat.NewtonMetrePerAmpere;
                case "millinewtonmetreperampere [mnm/a]": return SmpParamUnitFormat.MilliNewtonMetrePerAmpere;
                case "micronewtonmetreperampere [unm/a]": return SmpParamUnitFormat.MicroNewtonMetrePerAmpere;
                case "hertz [hz]": return SmpParamUnitFormat.Hertz;
                case "kilohertz [khz]": return SmpParamUnitFormat.KiloHertz;
                case "megahertz [mhz]": return SmpParamUnitFormat.MegaHertz;
                case "baud [baud]": return SmpParamUnitFormat.Baud;
                case "kilobaud [kbaud]": return SmpParamUnitFormat.KiloBaud;
                case "megabaud [mbaud]": return SmpParamUnitFormat.MegaBaud;
                case "bit [bit]": return SmpParamUnitFormat.Bit;
                case "kilobit [kbit]": return SmpParamUnitFormat.KiloBit;
                case "megabit [mbit]": return SmpParamUnitFormat.MegaBit;
                case "volt per ampere [v/a]": return SmpParamUnitFormat.VoltPerAmpere;
                case "millivolt per ampere [mv/a]": return SmpParamUnitFormat.MilliVoltPerAmpere;
                case "microvolt per ampere [uv/a]": return SmpParamUnitFormat.MicroVoltPerAmpere;
                case "newtonmetre second per rad [nm*s/rad]": return SmpParamUnitFormat.NewtonMetreSecondPerRad;
                case "millinewtonmetre second per rad [mnm*s/rad]": return SmpParamUnitFormat.MilliNewtonMetreSecondPerRad;
                case "micronewtonmetre second per rad [unm*s/rad]": return SmpParamUnitFormat.MicroNewtonMetreSecondPerRad;
                default:
                    throw new FormatException( Strings.WordSequence( MethodBase.GetCurrentMethod().Name, value ) );
            }
        }

        /// <summary>
        /// Sets at most one blacklist flag: the checks form an else-if chain by substring, so "usb,
        /// web" yields only UsbHost and a text matching none yields None.
        /// </summary>
        private SmpParamBlacklist ParseBlacklist( String value )
        {
            SmpParamBlacklist result = SmpParamBlacklist.None;

            // The order matters: usb is tested before anybus, profibus and web, so the first match
            // wins.
            if( value.ToLowerInvariant().Contains( "usb" ) )
                result |= SmpParamBlacklist.UsbHost;
            else if( value.ToLowerInvariant().Contains( "anybus" ) )
                result |= SmpParamBlacklist.Anybus;
            else if( value.ToLowerInvariant().Contains( "profibus" ) )
                result |= SmpParamBlacklist.Profibus;
            else if( value.ToLowerInvariant().Contains( "web" ) )
                result |= SmpParamBlacklist.Web;

            return result;
        }

        /// <summary>
        /// Accepts only yes or no in any case; any other text, including an empty cell, throws
        /// FormatException.
        /// </summary>
        private Boolean ParseBoolean( String value )
        {
            switch( value.ToLowerInvariant() )
            {
                case "no": return false;
                case "yes": return true;
                default:
                    throw new FormatException( Strings.WordSequence( MethodBase.GetCurrentMethod().Name, value ) );
            }
        }

        /// <summary>
        /// Lower-casing has no effect on these symbols; the text must be exactly one of the six
        /// operators.
        /// </summary>
        private NumericalConditionComparisonType ParseComparison( String value )
        {
            switch( value.ToLowerInvariant() )
            {
                case "=": return NumericalConditionComparisonType.Equal;
                case "!=": return NumericalConditionComparisonType.NotEqual;
                case "<": return NumericalConditionComparisonType.Less;
                case "<=": return NumericalConditionComparisonType.LessOrEqual;
                case ">": return NumericalConditionComparisonType.Greater;
                case ">=": return NumericalConditionComparisonType.GreaterOrEqual;
                default:
                    throw new FormatException( Strings.WordSequence( MethodBase.GetCurrentMethod().Name, value ) );
            }
        }
        #endregion

        #region Data
        /// <summary>
        /// Created by each constructor with this instance before the specification is loaded.
        /// </summary>
        internal DebugLogger logger;
        /// <summary>
        /// Backing fields stay null only if Load throws, in which case no instance is returned.
        /// </summary>
        private ParameterDescriptor[] _descriptors;
        private NumericalCondition[] _assignments;
        private SmpAdiParamCode[] _writingOrderStart;
        private SmpAdiParamCode[] _writingOrderEnd;
        #endregion
    }
}
