/*
 * Defines three int-backed constants: TEST_NUM 0, TEST_NAME 1 and TEST_INDEX 2, so TEST_NUM is the
 * default.
 */
namespace Ixranix
{
	public enum TestKeyType
	{
		TEST_NUM,
		TEST_NAME,
		TEST_INDEX
	}
}
