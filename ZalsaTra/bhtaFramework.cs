/*
 * Holds two stateless helpers that can be called in any order: one turns an integer pin number
 * into a two-digit string code through a fixed lookup, and one builds an empty table schema for
 * timed sensor readings.
 */
using ZalsaTra;
using System;
using System.Data;
using Windows.System.Threading;

namespace ZalsaTra
{
    class bhtaFramework
    {
        // Configuração de pinos
        public string ReadPin(int pin)
        {
            // Each listed number maps to its own zero-padded two-digit string, so 5 gives "29" and
            // 4 gives "07". Any unlisted input, including 0 and negatives, falls through to "00".
            if (pin == 4)
                return "07";
            else if (pin == 17)
                return "11";
            else if (pin == 18)
                return "12";
            else if (pin == 27)
                return "13";
            else if (pin == 22)
                return "15";
            else if (pin == 23)
                return "16";
            else if (pin == 24)
                return "18";
            else if (pin == 25)
                return "22";
            else if (pin == 5)
                return "29";
            else if (pin == 6)
                return "31";
            else if (pin == 12)
                return "32";
            else if (pin == 13)
                return "33";
            else if (pin == 19)
                return "35";
            else if (pin == 16)
                return "36";
            else if (pin == 26)
                return "37";
            else if (pin == 20)
                return "38";
            else if (pin == 21)
                return "40";
            else
                return "00";
        }

    

        public DataTable GetShemaSensorsSnaps()
        {
            // Every call builds a new table with columns but no rows, so each caller gets its own
            // instance to fill.
            DataTable tableSnaps = new DataTable("SensorsSnaps");

            // Columns are added in a fixed order: Controller, Pin, ms, Value, RegDateTime. Rows
            // added by position, such as Rows.Add with an object array, must follow that order.
            DataColumn sensorsSnapsColumn = new DataColumn();
            sensorsSnapsColumn.DataType = System.Type.GetType("System.String");
            sensorsSnapsColumn.ColumnName = "Controller";
            tableSnaps.Columns.Add(sensorsSnapsColumn);

            sensorsSnapsColumn = new DataColumn();
            sensorsSnapsColumn.DataType = System.Type.GetType("System.String");
            sensorsSnapsColumn.ColumnName = "Pin";
            tableSnaps.Columns.Add(sensorsSnapsColumn);

            sensorsSnapsColumn = new DataColumn();
            // ms and Value are doubles, so fractional readings are kept without rounding.
            sensorsSnapsColumn.DataType = System.Type.GetType("System.Double");
            sensorsSnapsColumn.ColumnName = "ms";
            tableSnaps.Columns.Add(sensorsSnapsColumn);

            sensorsSnapsColumn = new DataColumn();
            sensorsSnapsColumn.DataType = System.Type.GetType("System.Double");
            sensorsSnapsColumn.ColumnName = "Value";
            tableSnaps.Columns.Add(sensorsSnapsColumn);

            sensorsSnapsColumn = new DataColumn();
            sensorsSnapsColumn.DataType = System.Type.GetType("System.DateTime");
            sensorsSnapsColumn.ColumnName = "RegDateTime";
            tableSnaps.Columns.Add(sensorsSnapsColumn);


            return tableSnaps;
        }
}}
