/*
 * Converts in both directions between ADO.NET tables and the typed lists held by DSTablas.
 * ConvertToDsTablas picks each table of a DataSet by name and turns its rows into objects through
 * ConvertToList, ConvertTo and CreateItem, which copy every column into the property of the same
 * name by reflection. ConvertToDataTable goes the other way, choosing a list by table name and
 * letting ToDataTable build the columns from the item type's properties. Only the names m_clientes
 * and parametros are recognised on either side.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace PeldeTra_ws
{
    public static class Convert_DS
    {

        /// <summary>
        /// Returns null for a null DataSet. Otherwise returns a new DSTablas whose lists stay null
        /// for every recognised table the set does not contain.
        /// </summary>
        public static DSTablas ConvertToDsTablas(DataSet ds)
        {
            if (ds == null)
            {
                return null;
            }

            var td = new DSTablas();

            foreach (DataTable dt in ds.Tables)
            {
                // Names are trimmed and lowercased first, so " M_Clientes " selects the clients
                // list. Any other name falls through the switch and that table is ignored. A
                // second table with a matching name replaces the list built from the first.
                switch (dt.TableName.Trim().ToLower())
                {
                    case "m_clientes":
                        td.Tm_clientes = ConvertToList<m_clientes>(dt);
                        continue;
                    case "parametros":
                        td.Tparametros = ConvertToList<parametros>(dt);
                        continue;
                }

            }
            return td;
        }

        /// <summary>
        /// _ODatos must be a DSTablas: any other type throws InvalidCastException at the cast, and
        /// null throws when a list is read. An unmatched _tabla keeps the empty DataTable created
        /// below, which is still renamed, so the caller gets a table with no columns rather than an
        /// error.
        /// </summary>
        public static DataTable ConvertToDataTable(object _ODatos,string _tabla)
        {
            var dt = new DataTable();
            var td = (DSTablas)_ODatos;

            switch (_tabla.ToLower())
                {
                    case "m_clientes":
                        dt = ToDataTable(td.Tm_clientes);
                        break;
                    case "parametros":
                        dt = ToDataTable(td.Tparametros);
                        break;
            }
            dt.TableName = _tabla.Trim();
            return dt;
        }

        /// <summary>
        /// Chooses a table shape from T. Strings and nullable numbers become one column named after
        /// the type, enums list their member names, and every other type gets one column per public
        /// property. A null list throws on the paths that enumerate it.
        /// </summary>
        static DataTable ToDataTable<T>(List<T> list)
        {
            Type type = typeof(T);

            if (type == typeof(string))
            {
                var dt = new DataTable(type.Name);
                dt.Columns.Add(type.Name);
                foreach (T t in list)
                {
                    DataRow row = dt.NewRow();
                    row[0] = t;
                    dt.Rows.Add(row);
                }
                return dt;
            }

            // This path ignores the list's contents: it adds one row per enum member name.
            if (type.BaseType == typeof(Enum))
            {
                var dt = new DataTable(type.Name);
                dt.Columns.Add(type.Name);
                foreach (string value in Enum.GetNames(type))
                {
                    DataRow row = dt.NewRow();
                    row[0] = value;
                    dt.Rows.Add(row);
                }
                return dt;
            }

            // Only Nullable of a numeric type takes this path, giving a single column named after
            // the underlying type, such as Int32. Nullable non-numeric types such as DateTime?
            // fall through to the property layout.
            Type underlyingType = Nullable.GetUnderlyingType(type);

            if (underlyingType != null)
            {
                System.Collections.Generic.List<Type> types = new List<Type>() { typeof(byte),
                typeof(char), typeof(decimal), typeof(double), typeof(short), typeof(int), typeof(long), typeof(sbyte),
                typeof(float), typeof(ushort), typeof(uint), typeof(ulong) };
                bool isNumeric = types.Contains(underlyingType);

                if (isNumeric)
                {
                    var dt = new DataTable(underlyingType.Name);
                    dt.Columns.Add(underlyingType.Name);
                    foreach (T t in list)
                    {
                        DataRow row = dt.NewRow();
                        row[0] = t;
                        dt.Rows.Add(row);
                    }
                    return dt;
                }
            }

            var table = new DataTable(type.Name);
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(type);
            foreach (PropertyDescriptor prop in props)
            {
                // Nullable is unwrapped because a DataColumn cannot be typed as Nullable. A
                // DateTime? property gives a DateTime column, and null values are stored as
                // DBNull.
                Type propertyType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                table.Columns.Add(prop.Name, propertyType);
            }
            foreach (T item in list)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in props)
                {
                    var value = prop.GetValue(item) ?? DBNull.Value;
                    row[prop.Name] = value;
                }
                table.Rows.Add(row);
            }
            return table;
        }

        private static List<T> ConvertToList<T>(DataTable table)
        {
            if (table == null)
            {
                return null;
            }

            var rows = new List<DataRow>();

            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }

            return ConvertTo<T>(rows,table.TableName);
        }

        private static List<T> ConvertTo<T>(List<DataRow> rows, string tabla)
        {
            List<T> list = null;

            if (rows != null)
            {
                list = new List<T>();

                foreach (DataRow row in rows)
                {
                    T item = CreateItem<T>(row,tabla);
                    list.Add(item);
                }
            }

            return list;
        }


        /// <summary>
        /// T needs a public parameterless constructor. Each column is matched to the property with
        /// exactly the same name, case included. A DBNull cell is passed as null, which reflection
        /// turns into the default for value-type properties, so an int gets 0 and a DateTime gets
        /// DateTime.MinValue.
        /// </summary>
        private static T CreateItem<T>(DataRow row, string tabla)
        {
            string scampo;

            T objeto = default(T);

            if (row != null)
            {

                objeto = Activator.CreateInstance<T>();

                foreach (DataColumn column in row.Table.Columns)
                {
                    scampo = column.ColumnName;

                    var prop = objeto.GetType().GetProperty(scampo);

                    try
                    {
                        var value = row[scampo].GetType() == typeof(System.DBNull) ? null : row[scampo];
                        prop.SetValue(objeto, value, null);
                    }
                    catch (Exception ex)
                    {
                        // Reached when the direct assignment fails. A column with no matching
                        // property leaves prop null, so reading PropertyType here throws as well,
                        // and the outer catch reports both messages.
                        try
                        {
                            // This is the only recovery: a DateTime cell written to a string
                            // property is stored as day/month/four-digit-year text. Every other
                            // mismatch rethrows.
                            if (prop.PropertyType.FullName == "System.String")
                            {
                                try
                                {
                                    var value = row[scampo].GetType() == typeof(System.DBNull) ? null : row[scampo];
                                    DateTime f1 = (DateTime)value;
                                    var _fecha = f1.ToString("dd/MM/yyyy");
                                    prop.SetValue(objeto, _fecha, null);
                                    continue;
                                }
                                catch (Exception ex3)
                                {
                                    throw new Exception(" ERROR CONVERSION DE DATOS \n" + "TABLA :" + tabla.Trim()
                                        + "\n COLUMNA :" + scampo + "\n ERRROR 1 :" + ex.Message              
                                        + "\n\nERRROR 3 :" + ex3.Message);
                                }                                                              
                            }

                            // No se pudo solucionar el error
                            throw new Exception(" ERROR CONVERSION DE DATOS \n" + "TABLA :" + tabla.Trim()
                                                + "\n COLUMNA :" + scampo + "\n ERRROR 1 :" + ex.Message);                                 
                        }
                        catch (Exception ex2)
                        {
                            // This catch also receives the two throws above, so their messages
                            // arrive nested inside this one's second error line.
                            throw new Exception(" ERROR CONVERSION DE DATOS \n" + "TABLA :" + tabla.Trim()
                                                + "\n COLUMNA :" + scampo + "\n ERRROR 1 :" + ex.Message
                                                + "\n\nERRROR 2 :" + ex2.Message);
                        }
                    }
                }
            }
            return objeto;
        }

    }
}
