-- Employees: only the columns the sign-in path reads (AppSelection -> MyPerformancePlanServices
-- GetEmployeeFullName / GetEmployeeNumber, LeaveRequestService.GetEmployeeId), matched to the user by
-- OFFICIALEMAIL = SM_USERS_T.EMAIL. The HR screens add their own columns to this file.
create table employee (
    employeeid      numeric,
    org_id          numeric,
    employeenumber  varchar,
    firstname       varchar,
    middlename      varchar,
    lastname        varchar,
    officialemail   varchar
);
