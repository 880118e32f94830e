-- ASSIGNMENTHISTORY: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, DBServiceChildEmployeeAssignment.cs, EmployeeElementsService.cs, EmployeeSetupService.cs and 1 more
create table assignmenthistory (
    org_id               numeric,
    assignmenthistoryid  numeric,
    assignmentid         varchar,
    datefrom             timestamp(0),
    dateto               timestamp(0),
    employeefunction     varchar,
    employeeid           numeric,
    employeenumber       varchar,
    gradeid              varchar,
    locationid           varchar,
    organizationid       numeric,
    payrollcalanderid    numeric,
    persontype           numeric,
    positionid           varchar,
    positiontitle        varchar,
    status               varchar,
    supervisorno         varchar
);
