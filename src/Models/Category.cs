/*
 * A named category and the test statuses it matches.
 */
using System.Collections.Generic;

namespace QA.Allure.Models
{
    public class Category
    {
        public string Name { get; set; }

        public List<Status> MatchedStatuses { get; set; }
    }
}
