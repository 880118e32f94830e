-- Oracle compares a character value with a number by turning the character value into a
-- number (so varchar_col = 1 works, and so does num_col = varchar_col). PostgreSQL has no
-- such operator and stops with "operator does not exist: character varying = integer".
-- These operators add exactly that: text (and varchar/char, which PostgreSQL treats as text)
-- against numeric (and integer/bigint/smallint, which convert to numeric implicitly).
-- Making int/numeric -> text casts implicit was tried instead: it makes the common
-- 'text' || number concatenation ambiguous ("operator is not unique"), so it is not used.
-- The functions are plain SQL so the planner inlines them.
-- Not covered: two numbers joined with || (e.g. MENU_ID||APPLICATION_ID||ROLE_ID) stay "operator is
-- not unique" (orafce's implicit number -> varchar2/nvarchar2 casts give two candidates); an added
-- numeric || numeric operator was tried and then captures number || 'text', so it is not used.

create or replace function public.ora_text_num_eq(text, numeric) returns boolean language sql immutable as 'select $1::numeric = $2';
create or replace function public.ora_text_num_ne(text, numeric) returns boolean language sql immutable as 'select $1::numeric <> $2';
create or replace function public.ora_text_num_lt(text, numeric) returns boolean language sql immutable as 'select $1::numeric < $2';
create or replace function public.ora_text_num_le(text, numeric) returns boolean language sql immutable as 'select $1::numeric <= $2';
create or replace function public.ora_text_num_gt(text, numeric) returns boolean language sql immutable as 'select $1::numeric > $2';
create or replace function public.ora_text_num_ge(text, numeric) returns boolean language sql immutable as 'select $1::numeric >= $2';
create or replace function public.ora_num_text_eq(numeric, text) returns boolean language sql immutable as 'select $1 = $2::numeric';
create or replace function public.ora_num_text_ne(numeric, text) returns boolean language sql immutable as 'select $1 <> $2::numeric';
create or replace function public.ora_num_text_lt(numeric, text) returns boolean language sql immutable as 'select $1 < $2::numeric';
create or replace function public.ora_num_text_le(numeric, text) returns boolean language sql immutable as 'select $1 <= $2::numeric';
create or replace function public.ora_num_text_gt(numeric, text) returns boolean language sql immutable as 'select $1 > $2::numeric';
create or replace function public.ora_num_text_ge(numeric, text) returns boolean language sql immutable as 'select $1 >= $2::numeric';

create operator public.=  (leftarg = text, rightarg = numeric, function = public.ora_text_num_eq, commutator = operator(public.=),  negator = operator(public.<>));
create operator public.<> (leftarg = text, rightarg = numeric, function = public.ora_text_num_ne, commutator = operator(public.<>), negator = operator(public.=));
create operator public.<  (leftarg = text, rightarg = numeric, function = public.ora_text_num_lt, commutator = operator(public.>),  negator = operator(public.>=));
create operator public.<= (leftarg = text, rightarg = numeric, function = public.ora_text_num_le, commutator = operator(public.>=), negator = operator(public.>));
create operator public.>  (leftarg = text, rightarg = numeric, function = public.ora_text_num_gt, commutator = operator(public.<),  negator = operator(public.<=));
create operator public.>= (leftarg = text, rightarg = numeric, function = public.ora_text_num_ge, commutator = operator(public.<=), negator = operator(public.<));
create operator public.=  (leftarg = numeric, rightarg = text, function = public.ora_num_text_eq, commutator = operator(public.=),  negator = operator(public.<>));
create operator public.<> (leftarg = numeric, rightarg = text, function = public.ora_num_text_ne, commutator = operator(public.<>), negator = operator(public.=));
create operator public.<  (leftarg = numeric, rightarg = text, function = public.ora_num_text_lt, commutator = operator(public.>),  negator = operator(public.>=));
create operator public.<= (leftarg = numeric, rightarg = text, function = public.ora_num_text_le, commutator = operator(public.>=), negator = operator(public.>));
create operator public.>  (leftarg = numeric, rightarg = text, function = public.ora_num_text_gt, commutator = operator(public.<),  negator = operator(public.<=));
create operator public.>= (leftarg = numeric, rightarg = text, function = public.ora_num_text_ge, commutator = operator(public.<=), negator = operator(public.<));

-- Oracle adds a number to a character value by turning it into a number
-- (to_char(sysdate,'YYYY') + :TERM): text + numeric, the same way as the comparisons above.
create or replace function public.ora_text_num_add(text, numeric) returns numeric language sql immutable as 'select $1::numeric + $2';
create operator public.+ (leftarg = text, rightarg = numeric, function = public.ora_text_num_add);
