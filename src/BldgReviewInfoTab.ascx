<%@ Control Language="C#" Inherits="Welririx.CDR.Building.BldgReviewInfoTab" %>
<radG:EditBox ID="ebAPNo" runat="server" LabelText="Application #:" Bind="Review.BuildingApplication.ApplicationNumber" ReadOnly="true" />
<radG:EditBox ID="ebApplicationType" runat="server" LabelText="Type:" Bind="Review.BuildingApplication.ApplicationType.Description" ReadOnly="true" />
<radG:EditBox ID="ebApplicationName" runat="server" LabelText="Name:" Bind="Review.BuildingApplication.ApplicationName" ReadOnly="true" />
<radG:EditBox ID="ebWorkType" runat="server" LabelText="Work Type:" Bind="Review.BuildingApplication.WorkType.Code" ReadOnly="true" />
<radG:EditBox ID="ebWorkTypeDesc" runat="server" Bind="Review.BuildingApplication.WorkType.Description" ReadOnly="true" />
<radG:EditBox ID="ebOccupancyType" runat="server" LabelText="Occupancy:" Bind="Review.BuildingApplication.OccupancyType.Code" ReadOnly="true" />
<radG:EditBox ID="ebOccupancyTypeDesc" runat="server" Bind="Review.BuildingApplication.OccupancyType.Description" ReadOnly="true" />
<radG:EditBox ID="ebPriority" runat="server" LabelText="Priority:" Bind="Review.BuildingApplication.Priority" ReadOnly="true" />
<radG:EditBox ID="ebPriorityDesc" runat="server" Bind="Review.BuildingApplication.PriorityCode.Description" ReadOnly="true" />
<radG:EditBox ID="ebBuildingArea" runat="server" LabelText="Building Area:" Bind="Review.BuildingApplication.BuildingArea" ReadOnly="true" />
<radG:EditBox ID="ebNoOfPlans" runat="server" LabelText="Plans:" Bind="Review.BuildingApplication.NumberOfPlans" ReadOnly="true" />
<radG:EditBox ID="ebNoOfPages" runat="server" LabelText="Pages:" Bind="Review.BuildingApplication.NumberOfPages" ReadOnly="true" />
<radG:EditBox ID="ebDeclaredValuation" runat="server" LabelText="Declared Valuation:" Bind="Review.BuildingApplication.DeclaredValuation" ReadOnly="true" />
<radG:EditBox ID="ebCalculatedValuation" runat="server" LabelText="Calculated Valuation:" Bind="Review.BuildingApplication.CalculatedValuation" ReadOnly="true" />
<radG:EditBox ID="ebComments" runat="server" LabelText="Comments:" Bind="Review.BuildingApplication.Comments" ReadOnly="true" />
