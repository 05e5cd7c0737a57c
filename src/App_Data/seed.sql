-- Planning seed data, run after schema.sql and the stand-in's seed (employees PLANNER1, REVIEWER2; addresses,
-- parcels, properties, assets 2..4; access items 10, 11 and 20, 21 of the detail types).

INSERT INTO PLANAPTYPE (APTYPEKEY, APTYPE, APTYPEDESC) VALUES
	(2, 'RESIDENTIAL', 'Residential building'),
	(3, 'COMMERCIAL', 'Commercial building');

INSERT INTO PLANAPSTATUS (STATUS, STATUSDESC) VALUES
	('OPEN', 'Open'),
	('INREVIEW', 'In review'),
	('APPROVED', 'Approved');

INSERT INTO PLANPROCSTATE (PROCSTATEKEY, PROCSTATEDESC, SEQNO) VALUES
	(2, 'Submitted', 10),
	(3, 'Plan review', 20),
	(4, 'Approval', 30),
	(5, 'Permit issued', 40);

-- PA-2023-017 expired, so its review is not on the to-do list.
INSERT INTO PLANAPPLICATION (APPLANKEY, APNO, APTYPEKEY, STATUS, PROCSTATEKEY, ADDRKEY, PARCELKEY, PROPERTYKEY, ASSETKEY,
	LINEARFROMFT, LINEARTOFT, EXPDTTM, APLOC, CALCVAL, DECLVAL, PLANAREA, WORKTYPE, NOOFPLANS, NOOFPAGES, PRIORITY, OCCTYPE, APCOMMENTS) VALUES
	(2, 'PA-2024-001', 2, 'INREVIEW', 3, 2, 2, 2, NULL, 0, 0, NULL, 'Rear garden', 185000, 170000, 120.5, 'NEW', 3, 14, 'NORMAL', 'R3', 'Two-storey house with garage.'),
	(3, 'PA-2024-002', 3, 'INREVIEW', 3, 4, 3, 3, 2, 100, 250, '2099-12-31 00:00:00', 'Depot yard', 920000, 900000, 1450, 'ALTER', 5, 42, 'HIGH', 'S1', 'Depot extension beside the roadway.'),
	(4, 'PA-2023-017', 2, 'OPEN', 2, 3, NULL, NULL, NULL, 0, 0, '2024-01-31 00:00:00', '', 40000, 40000, 18, 'ADD', 1, 4, 'LOW', 'R3', 'Porch; application expired.');

-- Review types per application type; OLDSTR expired.
INSERT INTO PLANREVIEWTYPE (REVIEWTYPEKEY, REVIEWTYPE, APTYPEKEY, REVTYPEDESC, ADDONPROCSTATEKEY, REVTYPEEFFDT, REVTYPEEXPDT) VALUES
	(2, 'BLDG', 2, 'Building plan review', 3, '2020-01-01 00:00:00', NULL),
	(3, 'FIRE', 2, 'Fire safety review', 3, NULL, NULL),
	(4, 'BLDG', 3, 'Building plan review', 3, NULL, NULL),
	(5, 'ZONE', 3, 'Zoning review', 2, NULL, NULL),
	(6, 'OLDSTR', 2, 'Structural review (retired)', 3, NULL, '2020-12-31 00:00:00');

INSERT INTO PLANRESOLUTION (RESCODE, RESCODEDESC) VALUES
	('FIXED', 'Corrected on the plans'),
	('WAIVED', 'Waived'),
	('AUTO', 'Resolved by the review result');

INSERT INTO PLANCODEVIOL (CODEVIOL, CODEVIOLDESC, CODETEXT) VALUES
	('IBC-1004', 'Occupant load', 'The number of exits must serve the occupant load.'),
	('IBC-1607', 'Live loads', 'Floors must carry the uniform live loads of table 1607.1.'),
	('NFPA-13', 'Sprinklers', 'Sprinkler coverage must reach every room.'),
	('ZON-4.2', 'Setback', 'Buildings keep 6 m from the front boundary.');

-- Results: REV schedules a re-review, RESOLV resolves open problems with AUTO, CLOSE asks for the resolution; OLDAPP expired.
INSERT INTO PLANREVIEWRESULT (RESULT, RESULTDESC, RESULTACTION, RESCODE, RESULTEFFDT, RESULTEXPDT) VALUES
	('APPR', 'Approved', 0, ' ', NULL, NULL),
	('DENY', 'Denied', 0, ' ', NULL, NULL),
	('REV', 'Revisions required', 1, ' ', NULL, NULL),
	('RESOLV', 'Approved, problems resolved', 2, 'AUTO', NULL, NULL),
	('CLOSE', 'Closed, resolve problems', 2, ' ', NULL, NULL),
	('OLDAPP', 'Approved (old code)', 0, ' ', '2015-01-01 00:00:00', '2020-12-31 00:00:00');

-- Review result filter groups: residential BLDG reviews may use every code; FIRE reviews only APPR, REV and CLOSE.
-- Commercial review types have no group, so any code is allowed.
INSERT INTO PLANFILTERGROUP (FILTERGROUPKEY, GROUPTYPE, SHOWALL, DESCRIPTION) VALUES
	(2, 1, 1, 'ALL RESULTS'),
	(3, 1, 0, 'FIRE RESULTS');
INSERT INTO PLANREVIEWTYPEFILTERGROUP (REVTYPEGROUPKEY, REVIEWTYPEKEY, FILTERGROUPKEY) VALUES
	(2, 2, 2),
	(3, 3, 3);
INSERT INTO PLANFILTERGROUPCODE (GROUPCODEKEY, FILTERGROUPKEY, CODE) VALUES
	(2, 3, 'APPR'),
	(3, 3, 'REV'),
	(4, 3, 'CLOSE');

-- Reviews: 2 has a result; 3, 4, 5 wait for PLANNER1 (3 and 5 with open problems); 6 waits for REVIEWER2;
-- 7 waits for PLANNER1 on the expired application.
INSERT INTO PLANREVIEW (APPLANREVIEWKEY, APPLANKEY, REVIEWTYPEKEY, TYPENO, RESULT, RESULTBY, RESULTDTTM, SCHEDBY, ASSIGNEDTO, ISASSIGNED,
	DEPT, ISSDTTM, SUSPDT, STARTDTTM, COMPDTTM, ACTUALTIME, COMMENTS, LASTMODDTTM) VALUES
	(2, 2, 2, 1, 'REV', 'PLANNER1', '2024-03-10 16:00:00', 'PLANNER1', 'PLANNER1', 1, 'BUILDING', '2024-03-01 09:00:00', '2024-03-15 00:00:00', '2024-03-08 09:00:00', '2024-03-10 16:00:00', 3.5, 'Exits and floor loads to be revised.', '2024-03-10 16:00:00'),
	(3, 2, 2, 2, ' ', ' ', NULL, 'PLANNER1', 'PLANNER1', 1, 'BUILDING', '2024-03-10 16:00:00', '2024-04-05 00:00:00', NULL, NULL, 0, 'Re-review of the revised plans.', '2024-03-10 16:00:00'),
	(4, 2, 3, 1, ' ', ' ', NULL, 'PLANNER1', 'PLANNER1', 1, 'FIRE', '2024-03-01 09:00:00', '2024-04-12 00:00:00', NULL, NULL, 0, '', '2024-03-01 09:00:00'),
	(5, 3, 4, 1, ' ', ' ', NULL, 'PLANNER1', 'PLANNER1', 1, 'BUILDING', '2024-03-04 11:00:00', '2024-04-01 00:00:00', NULL, NULL, 0, '', '2024-03-04 11:00:00'),
	(6, 3, 5, 1, ' ', ' ', NULL, 'PLANNER1', 'REVIEWER2', 1, 'ZONING', '2024-03-04 11:00:00', '2024-04-20 00:00:00', NULL, NULL, 0, '', '2024-03-04 11:00:00'),
	(7, 4, 2, 1, ' ', ' ', NULL, 'PLANNER1', 'PLANNER1', 1, 'BUILDING', '2023-11-02 10:00:00', '2023-12-01 00:00:00', NULL, NULL, 0, '', '2023-11-02 10:00:00');

INSERT INTO PLANREVIEWLOG (REVIEWLOGKEY, APPLANREVIEWKEY, LOGDTTM, LOGBY, LOGTEXT) VALUES
	(2, 2, '2024-03-10 16:00:00', 'PLANNER1', 'Result REV recorded.');

INSERT INTO PLANREVIEWATTACH (ATTACHKEY, APPLANREVIEWKEY, FILENAME, ATTACHDESC, ATTACHDTTM) VALUES
	(2, 3, 'site-plan.pdf', 'Site plan, revision B', '2024-03-10 15:30:00');

-- Problems: open ones have RESCODE ' ' (review 3: two open, one waived; review 5: one open).
INSERT INTO PLANREVIEWPROBLEM (REVIEWPROBLEMKEY, APPLANREVIEWKEY, CODEVIOL, RECORDEDDT, RECORDEDBY, RECORDEDVER, RESCODE, RESOLUTIONDT, RESOLVEDBY, RESOLUTIONVER, PROBCOMMENTS) VALUES
	(2, 2, 'IBC-1004', '2024-03-10 15:00:00', 'PLANNER1', 'A', 'FIXED', '2024-03-10 16:00:00', 'PLANNER1', 'B', 'Second exit added.'),
	(3, 3, 'IBC-1004', '2024-03-12 10:00:00', 'PLANNER1', 'B', ' ', NULL, ' ', '', 'Exit width still short.'),
	(4, 3, 'IBC-1607', '2024-03-12 10:05:00', 'PLANNER1', 'B', ' ', NULL, ' ', '', ''),
	(5, 3, 'NFPA-13', '2024-03-12 10:10:00', 'PLANNER1', 'B', 'WAIVED', '2024-03-13 09:00:00', 'PLANNER1', 'B', 'Not required for this occupancy.'),
	(6, 5, 'ZON-4.2', '2024-03-06 14:00:00', 'PLANNER1', 'A', ' ', NULL, ' ', '', 'Extension 4 m from the boundary.');

-- Detail types (access items 10, 11 and 20, 21 are in the stand-in's seed) and one review detail with its log.
INSERT INTO PLANREVIEWDETAILTYPE (REVDETAILTYPEKEY, REVDETAILTYPEDESC, CLASSNAME, ACCESSID) VALUES
	(2, 'Structural details', '', 10),
	(3, 'Fire protection details', '', 11);
INSERT INTO PLANAPDETAILTYPE (APDETAILTYPEKEY, APDETAILTYPEDESC, APTYPEKEY, ACCESSID) VALUES
	(2, 'Zoning information', NULL, 20),
	(3, 'Heritage information', NULL, 21);
INSERT INTO PLANREVIEWDETAIL (REVIEWDETAILKEY, APPLANREVIEWKEY, REVDETAILTYPEKEY, DETAILCOMMENTS) VALUES
	(2, 3, 2, 'Beam sizes to be confirmed by the engineer.');
INSERT INTO PLANREVIEWDETAILLOG (DETAILLOGKEY, REVIEWDETAILKEY, LOGDTTM, LOGBY, LOGACTION, LOGCOMMENTS) VALUES
	(2, 2, '2024-03-12 10:30:00', 'PLANNER1', 'Added', 'Beam sizes to be confirmed by the engineer.');
INSERT INTO PLANAPDETAIL (APDETAILKEY, APPLANKEY, APDETAILTYPEKEY, APDETAILCOMMENTS) VALUES
	(2, 2, 2, 'Zone R2.');

-- Plan copies of PA-2024-001: copy 1 checked out to PLANNER1 for review 3, copies 2 and 3 checked in; PA-2024-002: copy 1 in.
INSERT INTO PLANCOPYLOC (LOCATION, LOCDESC) VALUES
	('PLANROOM', 'Plan room'),
	('FRONT', 'Front counter'),
	('ARCHIVE', 'Archive');
INSERT INTO PLANCOPY (PLANCOPYKEY, APPLANKEY, COPYNO, COPYSTATUS, COPYSTATUSDTTM, LOCATION, LOCDTTM, REVIEWER) VALUES
	(2, 2, 1, 2, '2024-03-11 08:30:00', 'PLANROOM', '2024-03-11 08:30:00', 'PLANNER1'),
	(3, 2, 2, 1, '2024-03-01 09:00:00', 'PLANROOM', '2024-03-01 09:00:00', ' '),
	(4, 2, 3, 1, '2024-03-01 09:00:00', 'FRONT', '2024-03-01 09:00:00', ' '),
	(5, 3, 1, 1, '2024-03-04 11:00:00', 'PLANROOM', '2024-03-04 11:00:00', ' ');
INSERT INTO PLANCOPYREVIEW (COPYREVIEWKEY, PLANCOPYKEY, APPLANREVIEWKEY) VALUES
	(2, 2, 3);
INSERT INTO PLANCOPYLOG (COPYLOGKEY, PLANCOPYKEY, LOGDTTM, COPYSTATUS, LOCATION, REVIEWER, LOGCOMMENTS) VALUES
	(2, 2, '2024-03-01 09:00:00', 1, 'PLANROOM', ' ', 'Received with the application.'),
	(3, 2, '2024-03-11 08:30:00', 2, 'PLANROOM', 'PLANNER1', 'Out for the building re-review.');

-- Milestone constraints: in plan review the valuations are read-only; when submitted the site tab and priority are hidden.
INSERT INTO PLANCONSTRAINT (CONSTRAINTKEY, CONTROLTYPE, PROCSTATEKEY, SETTING) VALUES
	(2, 2, 3, 2),
	(3, 3, 3, 2),
	(4, 10, 3, 1),
	(5, 1, 2, 3),
	(6, 8, 2, 3);
