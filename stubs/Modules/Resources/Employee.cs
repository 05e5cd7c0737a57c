// Stand-in of the resources module (Welririx.Resources): the employee component (stand-in table EMPLOYEE).
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IEmployeeBase
	{
		string EmployeeID { get; set; }
	}

	public interface IEmployee : IEmployeeBase, IComponent
	{
	}

	/// <summary>An employee, keyed by the text EmployeeID. Clear() blanks the reference.</summary>
	[Table("EMPLOYEE")]
	public class Employee : Component, IEmployee
	{
		[Column("EMPLOYEEID", PrimaryKey = true)] public string EmployeeID { get; set; }
	}
}
