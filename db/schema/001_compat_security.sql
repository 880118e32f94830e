-- SQL Server's ISNULL(x, y) (UserService.GetDataForDisplayAll writes isnull(ACTIVE,'1')): NVL under
-- another name; without it "function isnull(character varying, unknown) does not exist".
create or replace function public.isnull(anycompatible, anycompatible) returns anycompatible language sql immutable as 'select coalesce($1, $2)';
