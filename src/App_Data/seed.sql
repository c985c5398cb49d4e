-- Reference data and a few applications and reviews to work with.

INSERT INTO EMPLOYEE VALUES ('JSMITH', 'John Smith'), ('MJONES', 'Mary Jones'), ('BLEE', 'Bob Lee');
INSERT INTO DEPARTMENT VALUES (2, 'PLAN', 'Plan Review'), (3, 'FIRE', 'Fire Prevention');

INSERT INTO ACCESSRIGHT VALUES ('JSMITH', 'CDR/Building');
INSERT INTO ACCESSRIGHT VALUES ('MJONES', 'CDR/Building/Application Types');
INSERT INTO ACCESSITEM VALUES (2, 'CDR/Building/Application Types'), (3, 'CDR/Building/Status Codes');

INSERT INTO TEMPLATESETUP VALUES (1, 'Y');

INSERT INTO APPLICATIONTYPE VALUES (1, 'GENERAL', 'General'), (2, 'COMMERCIAL', 'Commercial'), (3, 'RESIDENTIAL', 'Residential');
INSERT INTO BLDGAPPSTATUS VALUES ('OPEN', 'Open', 'ISSUED'), ('ISSUED', 'Issued', NULL), ('CLOSED', 'Closed', NULL);
-- The applications with their details and sites (at plan check, 2, and closed out, 3).
INSERT INTO BLDGAPP (APBLDGKEY, APNO, APNAME, PRIORITY, APTYPEKEY, STATUS, EXPDTTM, ADDRKEY, APPGROUPKEY, PROCESSSTATEKEY,
    WORKTYPE, OCCUPANCYTYPE, BLDGAREA, NOPLANS, NOPAGES, DECLVALUATION, CALCVALUATION, COMMENTS, LOCATION, PARCELKEY, PROPERTYKEY) VALUES
    (2, 'B24-0001', 'Smith house addition', 'Normal', 3, 'OPEN', NULL, 2, NULL, NULL,
        'ALT', 'R-3', 450, 2, 12, 85000, 90000, 'Rear addition', 'Rear yard', 2, 2),
    (3, 'B24-0002', 'Main Street offices', 'High', 2, 'OPEN', '2030-12-31 00:00:00', 3, 2, 2,
        'NEW', 'B', 12000, 4, 60, 2400000, 2550000, 'Four-storey offices', 'Whole lot', 3, 3),
    (4, 'B24-0003', 'Old warehouse', 'Low', 2, 'CLOSED', '2025-01-01 00:00:00', 4, NULL, 3,
        'ALT', 'S-1', 8000, 1, 8, 150000, 150000, 'Roof repair', 'Roof', 4, 4);

INSERT INTO BLDGREVIEWTYPE (REVIEWTYPEKEY, REVIEWTYPE, DESCRIPTION, APTYPEKEY) VALUES
    (2, 'STRUCT', 'Structural review', 2), (3, 'ELEC', 'Electrical review', 2),
    (4, 'ELECSVC', 'Electrical service review', 2), (5, 'STRUCT', 'Structural review', 3),
    (6, 'PLUMB', 'Plumbing review', 3);

INSERT INTO PROBLEMRESOLUTION VALUES ('FX', 'Fixed'), ('WV', 'Waived');
INSERT INTO BLDGREVIEWRESULT VALUES
    ('AP', 'Approved', 0, ' ', NULL, NULL),
    ('DN', 'Denied', 0, ' ', NULL, NULL),
    ('RR', 'Re-review required', 1, ' ', NULL, NULL),
    ('RI', 'Request re-inspection', 1, ' ', NULL, NULL),
    ('RP', 'Reschedule pending', 1, ' ', NULL, NULL),
    ('CF', 'Corrections confirmed', 4, ' ', NULL, NULL),
    ('CA', 'Corrections confirmed, problems fixed', 4, 'FX', NULL, NULL),
    ('RS', 'Resolved', 4, ' ', NULL, NULL),
    ('APX', 'Approved (old code)', 0, ' ', '2020-01-01 00:00:00', '2024-01-01 00:00:00');

INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, RESULT, ASSIGNEDTO, RESULTBY,
    SCHEDULEDBY, DEPARTMENTKEY, ISASSIGNED, SUSPDT, ISSDTTM, RESULTDTTM, ACTUALTIME, DESCRIPTION, COMMENTS) VALUES
    (2, 2, 5, 1, ' ', 'JSMITH', ' ', 'BLEE', 2, 'Y', '2026-12-18 00:00:00', '2026-12-01 09:00:00', NULL, 0, 'Framing', ''),
    (3, 2, 6, 1, ' ', ' ', ' ', 'BLEE', 2, 'N', '2026-12-22 00:00:00', '2026-12-01 09:30:00', NULL, 0, 'Plumbing rough-in', ''),
    (4, 3, 2, 1, 'AP', 'MJONES', 'MJONES', 'BLEE', 2, 'Y', '2026-12-10 00:00:00', '2026-11-20 10:00:00', '2026-12-09 15:00:00', 2, 'Foundations', ''),
    (5, 3, 3, 1, ' ', 'JSMITH', ' ', 'BLEE', 3, 'Y', '2026-12-16 00:00:00', '2026-11-25 11:00:00', NULL, 0, 'Service panel', ''),
    (6, 4, 2, 1, ' ', 'JSMITH', ' ', 'BLEE', 2, 'Y', '2026-12-31 00:00:00', '2024-10-01 08:00:00', NULL, 0, 'Roof structure', ''),
    (7, 3, 4, 1, ' ', ' ', ' ', 'BLEE', 3, 'N', '2027-01-08 00:00:00', '2026-12-02 08:00:00', NULL, 0, 'Service upgrade', '');

INSERT INTO APPGROUP VALUES (2, 'Downtown projects', 1), (3, 'Residential additions', 1);

INSERT INTO CODEVIOLATION VALUES
    ('IBC-1604', 'Structural design loads', 'Buildings shall be designed for the loads of this chapter.', NULL, NULL),
    ('NEC-110', 'Electrical installation requirements', 'Equipment shall be installed in a neat manner.', NULL, NULL),
    ('IPC-305', 'Protection of pipes', 'Piping shall be protected from damage.', NULL, NULL);
INSERT INTO BLDGREVPROBLEM VALUES
    (2, 5, 'NEC-110', '2026-12-05 10:00:00', 'JSMITH', 'V1', ' ', NULL, ' ', NULL, 'Panel clearance too small');

-- Result codes of structural reviews on residential applications (a review-result filter group).
INSERT INTO FILTERGROUP VALUES (2, 'Structural results', 1, 'N');
INSERT INTO FILTERGROUPREVTYPE VALUES (2, 2, 5);
INSERT INTO RESULTGROUPLINK VALUES (2, 2, 'AP'), (3, 2, 'RI'), (4, 2, 'APX');

INSERT INTO ADDRESS VALUES (2, '12', 'Elm St', 'Springfield'), (3, '200', 'Main St', 'Springfield'), (4, '5', 'Dock Rd', 'Springfield');
-- The applications' steps, codes, parcels and properties. At plan check an application's name is read-only and its
-- page count hidden; a closed-out application hides its site (the constraints' settings: 1 hidden, 2 read-only).
INSERT INTO PROCESSSTATE VALUES (2, 'Plan check'), (3, 'Closed out');
INSERT INTO BLDGCONSTRAINT VALUES (2, 6, 2, 2), (3, 8, 2, 1), (4, 1, 3, 1);
INSERT INTO BLDGCODE VALUES ('ALT', 'Alteration'), ('NEW', 'New construction'), ('R-3', 'One- and two-family dwelling'),
    ('B', 'Business'), ('S-1', 'Storage'), ('Normal', 'Normal priority'), ('High', 'Expedited'), ('Low', 'Low priority');
INSERT INTO PARCEL VALUES (2, '101-22-003', 'Lot 3, Block 22'), (3, '205-10-001', 'Lot 1, Block 10'), (4, '310-02-007', 'Lot 7, Harbor tract');
INSERT INTO PROPERTY VALUES (2, 'P-1001', 'Smith residence'), (3, 'P-2040', 'Main Street block'), (4, 'P-3007', 'Harbor warehouse');
-- Three plan copies of B24-0001 (1 = checked in, 2 = checked out); copy 3 serves review 3.
INSERT INTO PLANCOPYLOCATION VALUES ('FRONT DESK', 'Front desk'), ('SHELF-A', 'Plan room shelf A');
INSERT INTO PLANCOPY VALUES
    (2, 2, 1, 1, '2026-12-01 09:00:00', 'SHELF-A', '2026-12-01 09:00:00', ' ', ''),
    (3, 2, 2, 1, '2026-12-01 09:00:00', 'FRONT DESK', '2026-12-01 09:00:00', ' ', ''),
    (4, 2, 3, 2, '2026-12-02 10:00:00', 'FRONT DESK', '2026-12-02 10:00:00', 'BLEE', '');
INSERT INTO PLANCOPYREVIEW VALUES (2, 4, 3);
-- Result codes plumbing reviews may get when several reviews are recorded at once (a review-type filter group).
INSERT INTO FILTERGROUP VALUES (3, 'Plumbing results', 3, 'N');
INSERT INTO FILTERGROUPREVTYPE VALUES (3, 3, 6);
INSERT INTO RESULTGROUPLINK VALUES (5, 3, 'DN'), (6, 3, 'RR');
-- Detail types guarded by access items (adding, updating or deleting one needs Add, Update or Delete
-- beside its item, and the same right for the application's status); a type without an item is never added.
INSERT INTO ACCESSITEM VALUES (10, 'CDR/Building/Review Details/Square Footage'), (11, 'CDR/Building/Review Details/Fire Sprinklers'),
    (12, 'CDR/Building/Application Details/Valuation'), (13, 'CDR/Building/Application Details/Zoning');
INSERT INTO ADDONCONDITIONFORMULA VALUES (2, 'Sprinklered building');
INSERT INTO REVIEWDETAILTYPE (APBLDGREVDTLTYPEKEY, DESCRIPTION, ACCESSID, REVIEWTYPEKEY, ADDONFORMULAKEY, DISPLAYORDER, PAGEPATH, CLASSNAME) VALUES
    (2, 'Square footage', 10, 5, NULL, 1, ' ', 'Welririx.CDR.Building.ReviewDetail'),
    (3, 'Fire sprinklers', 11, 5, 2, 2, ' ', 'Welririx.CDR.Building.ReviewDetail'),
    (4, 'Legacy note', NULL, 5, NULL, 3, ' ', 'Welririx.CDR.Building.ReviewDetail');
INSERT INTO APPLICATIONDETAILTYPE (APPLICATIONDETAILTYPEKEY, DESCRIPTION, ACCESSID, APTYPEKEY) VALUES
    (2, 'Valuation', 12, 3), (3, 'Zoning', 13, 3), (4, 'Valuation', 12, 2);
-- Kinds of entries in a review's time log.
INSERT INTO LOGTYPE VALUES ('PLANREV', 'Plan review'), ('SITEVISIT', 'Site visit'), ('MEETING', 'Meeting');
INSERT INTO BLDGREVLOG VALUES (2, 5, 3, 'PLANREV', '2026-12-05 09:00:00', '2026-12-05 10:00:00', 'JSMITH', 'JSMITH', 'Panel check');
