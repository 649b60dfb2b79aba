/*
 * Gives each xunit test a private temporary folder holding a copy of the References folder found
 * beside the test binaries, and makes that folder the current directory until Dispose deletes it.
 * Tests call StartWithDatabase to open a MainForm on a database, WriteLog to put log lines in the
 * folder, and Control to fetch a named control from that form. Because the current directory is
 * shared by the whole process, the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YADDStats.Tests
{
    /// <summary>
    /// Each test runs in a new working folder that holds a copy of the shipped References.
    /// </summary>
    public abstract class WorkFolder : IDisposable
    {
        /// <summary>
        /// A known station on two frequencies, a station from the exceptions file, an unnamed
        /// station, a known ship with positions at 10:00, 11:00 and 14:00, an unnamed ship, an
        /// 8-digit MMSI and a blank line.
        /// </summary>
        protected static readonly string[] SampleLog =
        {
            "2026-03-01 09:00:00 \t2187.5\tCOAST,002320001\t--\tRAW FEC: 120 108 2",
            "2026-03-01 09:30:00 \t8414.5\tCOAST,002320001\t--\tRAW FEC: 120 108 2",
            "2026-03-01 12:00:00 \t2187.5\tCOAST,002320001\t--",
            "2026-03-01 09:40:00 \t2187.5\tCOAST,002275300\t--",
            "2026-03-01 09:45:00 \t8414.5\tCOAST,003669991\t--",
            "2026-03-01 09:50:00 \t2187.5\tCOAST,002191000\t--",
            "2026-03-01 09:55:00 \t2187.5\tCOAST,002579999\t--",
            "2026-03-01 10:00:00 \t2187.5\tSHIP,235012345\t51 30 N 001 15 W\tRAW FEC: 1 2 3",
            "2026-03-01 11:00:00 \t2187.5\tSHIP,235012345\t51 40 N 001 20 W",
            "2026-03-01 14:00:00 \t8414.5\tSHIP,235012345\t52 00 N 002 00 W",
            "2026-03-01 14:10:00 \t8414.5\tSHIP,211999999\t--",
            "2026-03-01 14:20:00 \t8414.5\tSHIP,23501234\t--",
            "",
        };

        /// <summary>
        /// A new GUID in "N" form, 32 hex digits without dashes, gives each test its own folder.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "yadd_" + Guid.NewGuid().ToString("N"));
        protected MainForm form;

        protected WorkFolder()
        {
            Directory.CreateDirectory(Path.Combine(folder, "References"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "References")))
            {
                File.Copy(file, Path.Combine(folder, "References", Path.GetFileName(file)));
            }
            // Done after the copy so that code using relative paths finds References here.
            Directory.SetCurrentDirectory(folder);
        }

        protected MainForm StartWithDatabase(string dbName)
        {
            form = new MainForm();
            form.Show();
            form.SelectDatabase(dbName);
            return form;
        }

        protected string WriteLog(string name, string[] lines)
        {
            string path = Path.Combine(folder, name);
            // WriteAllLines ends every line with a newline, so the empty last SampleLog entry adds
            // an empty line.
            File.WriteAllLines(path, lines);
            return path;
        }

        protected T Control<T>(string name) where T : Control
        {
            // The search includes nested controls. It returns the first match and throws
            // IndexOutOfRangeException if none is found.
            return (T)form.Controls.Find(name, true)[0];
        }

        public void Dispose()
        {
            // form stays null if StartWithDatabase was never called.
            form?.Dispose();
            // Leaves the folder before deleting it, since Windows will not remove a process's
            // current directory.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(folder, true);
        }
    }
}
