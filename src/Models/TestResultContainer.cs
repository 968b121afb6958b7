using System.Collections.Generic;

namespace QA.Allure.Models
{
    public class TestResultContainer
    {
        public string Uuid { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The uuids of the container's test results.
        /// </summary>
        public List<string> Children { get; set; }
    }
}
