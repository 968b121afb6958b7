/*
 * Writes a container, one test result, the whole category list at once, and a named attachment's
 * bytes.
 */
using QA.Allure.Models;
using System.Collections.Generic;

namespace QA.Allure.Writers
{
    public interface IResultsWriter
    {
        void WriteTestResultContainer(TestResultContainer testResultContainer);

        void WriteTestResult(TestResult testResult);

        void WriteCategories(IEnumerable<Category> categories);

        void WriteFile(string fileName, byte[] attachment);
    }
}
