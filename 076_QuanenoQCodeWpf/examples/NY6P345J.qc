[Option]
ICBody = NY6P345J
Client = Quaneno
