-- Reports (application 34): the report parameter pages, and the report pages that no parameter page opens, one
-- menu group per folder of Reports/. The entries of each part of the folders stand in the 06x files after this one.
select pg_temp.seed_app(34, 'Reports', 'RPT');

select pg_temp.seed_menu(34, 'Aging Report', 'Aging Report', 'Reports/AgingReport/AgingParam.aspx');
