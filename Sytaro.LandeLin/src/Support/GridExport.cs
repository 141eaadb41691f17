using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.Support
{
    /// <summary>
    /// Saves the rows of a data grid to a CSV file the user picks: one column per grid column (less the excluded
    /// ones, by index), with the value each column binds.
    /// </summary>
    public static class GridExport
    {
        public static void ExportToCSV(string title, DataGrid grid, int[] columnsToExclude = null) =>
            Export(title, grid, columnsToExclude, (item, path, value) => value);

        /// <summary>
        /// Exports audit log rows: times in local time or UTC, with the UTC offset if asked, and credential ids
        /// shown by name where <paramref name="credentialNameCache"/> knows them.
        /// </summary>
        public static void ExportAuditLogsToCSV(string title, DataGrid grid, bool showLocalTime, bool showTimeZoneOffset, int[] columnsToExclude = null, Dictionary<int, string> credentialNameCache = null) =>
            Export(title, grid, columnsToExclude, (item, path, value) =>
            {
                if (value is DateTime time)
                {
                    var shown = showLocalTime ? time.ToLocalTime() : time.ToUniversalTime();
                    var format = showTimeZoneOffset ? "yyyy-MM-dd HH:mm:ss zzz" : "yyyy-MM-dd HH:mm:ss";
                    return showTimeZoneOffset && !showLocalTime
                        ? new DateTimeOffset(shown, TimeSpan.Zero).ToString(format, CultureInfo.InvariantCulture)
                        : shown.ToString(format, CultureInfo.InvariantCulture);
                }

                if (path == nameof(AuditLog.SourceCredentialId) && value is int id && credentialNameCache != null && credentialNameCache.TryGetValue(id, out var name))
                {
                    return name;
                }

                return value;
            });

        private static void Export(string title, DataGrid grid, int[] columnsToExclude, Func<object, string, object, object> format)
        {
            var dialog = new SaveFileDialog
            {
                FileName = $"{title}_{DateTime.Now:yyyyMMdd_HHmmss}.csv",
                DefaultExt = ".csv",
                Filter = "CSV (*.csv)|*.csv",
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            var excluded = new HashSet<int>(columnsToExclude ?? new int[0]);
            var columns = grid.Columns
                .OrderBy(c => c.DisplayIndex)
                .Where(c => !excluded.Contains(c.DisplayIndex))
                .Select(c => new { Header = c.Header?.ToString() ?? string.Empty, Path = PathOf(c) })
                .Where(c => c.Path != null)
                .ToList();

            var csv = new StringBuilder();
            csv.AppendLine(string.Join(",", columns.Select(c => Quote(c.Header))));
            foreach (var item in grid.Items.Cast<object>().Where(i => i != null && i != CollectionView.NewItemPlaceholder))
            {
                csv.AppendLine(string.Join(",", columns.Select(c => Quote(Convert.ToString(format(item, c.Path, ValueOf(item, c.Path)), CultureInfo.CurrentCulture)))));
            }

            File.WriteAllText(dialog.FileName, csv.ToString(), Encoding.UTF8);
        }

        private static string PathOf(DataGridColumn column)
        {
            if (column is DataGridBoundColumn bound && bound.Binding is Binding binding)
            {
                return binding.Path?.Path;
            }

            if (column.ClipboardContentBinding is Binding clipboard)
            {
                return clipboard.Path?.Path;
            }

            return string.IsNullOrEmpty(column.SortMemberPath) ? null : column.SortMemberPath;
        }

        private static object ValueOf(object item, string path)
        {
            var value = item;
            foreach (var part in path.Split('.'))
            {
                if (value is null)
                {
                    return null;
                }

                value = value.GetType().GetProperty(part)?.GetValue(value);
            }

            return value;
        }

        private static string Quote(string value)
        {
            value = value ?? string.Empty;
            return value.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? $"\"{value.Replace("\"", "\"\"")}\"" : value;
        }
    }
}
