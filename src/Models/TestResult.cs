/*
 * One test's result: its uuid, name and status.
 */
namespace QA.Allure.Models
{
    public class TestResult
    {
        public string Uuid { get; set; }

        public string Name { get; set; }

        public Status Status { get; set; }
    }
}
