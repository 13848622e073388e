[Option]
ICBody = NX13M53A
Client = Quaneno
