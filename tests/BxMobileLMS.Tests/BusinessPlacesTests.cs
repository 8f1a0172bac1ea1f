/*
 * Checks the service's business place calls against rows written straight into the OBPL and
 * EmployeeBusinessPlaces tables of a fresh TestDatabase: lookup by id, the places linked to an
 * employee, and whether branch mode is on.
 */
using System.Linq;
using BxMobileLMSBusinessLogicTransactions;
using Xunit;

namespace BxMobileLMS.Tests
{
    /// <summary>Business places (branches) and the places of employees through the service.</summary>
    public class BusinessPlacesTests
    {
        private readonly BxMobileLMSBusinessTransactions myService = new BxMobileLMSBusinessTransactions();

        [Fact]
        public void BusinessPlacesAreFoundAndGivenToTheirEmployees()
        {
            using (var db = new TestDatabase())
            {
                db.Execute("INSERT INTO [OBPL] ([BPLId], [BPLName], [Disabled]) VALUES (1, 'North', 'N'), (2, 'South', 'N'), (3, 'Closed', 'Y')");
                db.Execute("INSERT INTO [EmployeeBusinessPlaces] ([EmployeeID], [BPLId]) VALUES (7, 2), (7, 1), (7, 3), (8, 2)");

                Assert.Equal("South", myService.BusinessPlaces_GetByBPLId(db.Session, 2).BPLNameSBO);
                Assert.Null(myService.BusinessPlaces_GetByBPLId(db.Session, 4));
                // Employee 7 is linked to places 2, 1 and 3, yet only North and South come back,
                // in that order: place 3 has Disabled 'Y' and is left out, and the result is not
                // in insertion order.
                Assert.Equal(new[] { "North", "South" }, myService.BusinessPlaces_QueryForEmployeeID(db.Session, 7).Select(p => p.BPLNameSBO));
                Assert.True(myService.BusinessPlaces_IsBranchMode(db.Session));
            }
        }

        [Fact]
        public void WithoutPlacesThereIsNoBranchModeAndNoPlaceForAnEmployee()
        {
            using (var db = new TestDatabase())
            {
                Assert.False(myService.BusinessPlaces_IsBranchMode(db.Session));
                db.Execute("INSERT INTO [OBPL] ([BPLId], [BPLName]) VALUES (1, 'North')");
                db.Execute("INSERT INTO [EmployeeBusinessPlaces] ([EmployeeID], [BPLId]) VALUES (8, 1)");
                Assert.Empty(myService.BusinessPlaces_QueryForEmployeeID(db.Session, 7));
                // Place 1 was inserted with no Disabled value and is still given to employee 8,
                // while employee 7 has no link and gets an empty list, not null.
                Assert.Equal(1, myService.BusinessPlaces_QueryForEmployeeID(db.Session, 8).Single().BPLIdSBO);
            }
        }
    }
}
