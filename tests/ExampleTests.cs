using SoldeVex.PriveBex.Example;
using Xunit;
using static SoldeVex.PriveBex.Tests.Fixture;

namespace SoldeVex.PriveBex.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void Run_PrintsTheAnswerOfAPreAndAPostSaveHook()
        {
            // Host.Run prints a refusal as id, type and text, here id TM0003 with type E.
            Assert.Equal("TM0003 E The start date is after the end date",
                Host.Run(Db, "PrePAValidation.CekDate PHRPA0018 Add EmployeeID=E1 StartDate=20261231 EndDate=20260101", "test"));
            // A hook that leaves no response prints "no response".
            Assert.Equal("no response",
                Host.Run(Db, "PostPAValidation.UpdateRetroAndCorrectionStatInEmpStat PHRPA0002 Insert EmployeeID=E1 StartDate=20261201 EndDate=99991231", "test"));
        }
    }
}
