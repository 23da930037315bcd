using System;
using System.Collections;
using System.Linq;
using IXLAREN.Domain;
using IXLAREN.ResultsLog;
using Xunit;

namespace BackEnd.Tests.Ixlaren
{
    public class ResultsLogTests
    {
        [Fact]
        public void LogsOfAnAgentComeNewestFirstInPagesAndAMissingLogIsReportedGone()
        {
            IxlarenHost.Run(() =>
            {
                ResultsLogEntryRepository repository = new ResultsLogEntryRepository();
                // Three entries, one per day; only day 2 is saved with errors.
                for (int day = 1; day <= 3; day++)
                {
                    repository.Save(new ResultsLogEntryData { AgentGuid = "agent-r1", ReportTime = new DateTime(2024, 1, day), ScriptName = "Run " + day,
                        Result = day == 2 ? ResultsLogEntryData.RunResult.SucceededWithErrors : ResultsLogEntryData.RunResult.Succeeded });
                }

                // Newest report time first.
                Assert.Equal(new[] { "Run 3", "Run 2", "Run 1" }, ResultsLogEntry.GetLogs("agent-r1").Select(e => e.ScriptName));
                // With 1 and 1 the one entry returned is the second newest, Run 2, the one saved
                // with errors.
                ResultsLogEntry second = ResultsLogEntry.GetLogs("agent-r1", 1, 1).Single();
                Assert.True(second.SucceededWithErrors);
                Assert.Equal(3, ResultsLogEntry.CountLogs("agent-r1"));
                // Without an agent the call lists machines rather than entries.
                Assert.Contains("agent-r1", ResultsLogEntry.GetLogs().Cast<ResultsLogMachineIdNH>().Select(m => m.agentGuid));
                Assert.Equal(second.ID, ResultsLogEntry.GetLog(second.ID).Cast<ResultsLogEntry>().Single().ID);

                second.Delete();
                // After the delete, GetLog throws with this message rather than returning nothing.
                Exception gone = Assert.ThrowsAny<Exception>(() => ResultsLogEntry.GetLog(second.ID));
                Assert.Equal("Log entry no longer exists.", gone.Message);
            });
        }
    }
}
