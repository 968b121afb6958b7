namespace QA.Allure.Models
{
    /// <summary>
    /// Declared as the words of Allure's result files, so they are written as they are.
    /// </summary>
    public enum Status
    {
        passed,
        failed,
        broken,
        skipped
    }
}
