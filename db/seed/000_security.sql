-- Menu entries of the security and common pages (application 1, Security; seed.sql made it and its
-- "Security" group with User Setup and User Profile). The sign-in-like pages (UserActivation,
-- UserPasswordReset, AgentLoginPage, ErrorPages) are opened from their links and get no entry.
select pg_temp.seed_menu(1, 'CodeUnitTesting', 'Code Unit Testing', 'CodeUnitTesting/CodeUnitTesting.aspx');
select pg_temp.seed_menu(1, 'MiscApp', 'Misc Document Entry', 'MiscApp/MiscDocEntry.aspx');
select pg_temp.seed_menu(1, 'OnBoarding', 'Gallery', 'EapprovalLORDETRAWebApplication/OnBoarding/Gallery.aspx');
select pg_temp.seed_menu(1, 'OnBoarding', 'News and Events', 'EapprovalLORDETRAWebApplication/OnBoarding/NewsEvents.aspx');
select pg_temp.seed_menu(1, 'OnBoarding', 'Videos', 'EapprovalLORDETRAWebApplication/OnBoarding/Pages/Videos.aspx');
