using System;
using System.Collections.Generic;
using System.Globalization;

namespace Game.Balance
{
    /// <summary>
    /// A table parsed from CSV text: the header names the columns, the first column names the row.
    /// Empty cells read as default(T).
    /// </summary>
    public class SheetTable<T>
    {
        public List<string> rowNames = new List<string>();

        private readonly Dictionary<string, Dictionary<string, T>> rows = new Dictionary<string, Dictionary<string, T>>();

        public SheetTable(string csv)
        {
            string[] lines = csv.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0)
                return;

            string[] columns = lines[0].Split(',');
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split(',');
                string rowName = cells[0].Trim();
                Dictionary<string, T> row = new Dictionary<string, T>();
                for (int c = 1; c < columns.Length; c++)
                {
                    string cell = c < cells.Length ? cells[c].Trim() : "";
                    row[columns[c].Trim()] = cell.Length == 0 ? default(T)
                        : (T)Convert.ChangeType(cell, typeof(T), CultureInfo.InvariantCulture);
                }
                rowNames.Add(rowName);
                rows[rowName] = row;
            }
        }

        /// <summary>
        /// Column name -> value for the named row.
        /// </summary>
        public Dictionary<string, T> GetRow(string name)
        {
            return rows[name];
        }
    }
}
