/*
 * Checks the error log kept beside the test host. A reported exception must land at the end of the
 * file with its message and a stack line for the throwing method. Trimming must leave a log of 255
 * lines untouched and cut a longer one down to its newer half.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Arcade.Tests
{
    public class ErrorLogTests
    {
        private static readonly string log = Host.BesideProgram(AppDomain.CurrentDomain.FriendlyName + ".error.log");

        [Fact]
        public void AReportIsAppendedWithItsStack()
        {
            try
            {
                throw new InvalidOperationException("bad state");
            }
            catch (Exception e)
            {
                ErrorLog.Report(e, true);
            }
            // The report is the newest text in the file, so only the last six lines are searched.
            string[] last = File.ReadAllLines(log).Reverse().Take(6).ToArray();
            Assert.Contains("ERROR: bad state", last);
            Assert.Contains(last, l => l.StartsWith(">Arcade.Tests.ErrorLogTests") && l.Contains("(AReportIsAppendedWithItsStack)"));
        }

        [Fact]
        public void ALogOver255LinesKeepsItsNewerHalfAtStart()
        {
            File.WriteAllLines(log, Enumerable.Range(0, 255).Select(i => "line " + i));
            ErrorLog.TrimLog();
            Assert.Equal(255, File.ReadAllLines(log).Length);
            File.WriteAllLines(log, Enumerable.Range(0, 300).Select(i => "line " + i));
            ErrorLog.TrimLog();
            string[] kept = File.ReadAllLines(log);
            Assert.Equal(150, kept.Length);
            Assert.Equal("line 150", kept[0]);
        }
    }
}
